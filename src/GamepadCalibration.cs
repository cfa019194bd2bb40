/*
 * Learns a gamepad mapping on mobile by asking the player to press Action1–Action4 and then Start,
 * one at a time, and then saves it and loads the next scene. WaitGamepad polls once a second. It
 * starts CalibrateGamepad when a joystick appears, stops it when none is left, and swaps the
 * connect and calibration views to match. CalibrateGamepad records each fresh key both in the
 * GamepadMapping and in a reverse table of taken keys. Pressing a taken key starts
 * ShowButtonUsedWarning instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using InControl;
using UnityEngine.UI;

namespace Oblerio
{
	public class GamepadCalibration : MonoBehaviour
	{
		public Transform CalibrationVew;
		public Transform ConnectVew;

		public GamePadIcon GamePadIcon;
		public Image ButtonUsedWarningImage;
		public Text ButtonUsedWarningText;

		public bool SkipInEditor = true;

		private Coroutine CalibrateGamepadCoroutine;
		/// <summary>
		/// Kept so that a new warning can stop the previous one and restart its two-second timer.
		/// </summary>
		private Coroutine ShowButtonUsedWarningCoroutine;

		private KeyCode[] KeyCodes;

		public class ButtonSetup
		{
			public Image Image;
			public InputControlType Controll;
		}

		private void Start()
		{
			// Only mobile builds, or the editor with SkipInEditor turned off, reach calibration;
			// every other case goes straight to the next scene.
			if(Application.isEditor)
			{
				if(SkipInEditor)
				{
					NextScene();
					return;
				}
			}
			else if(!Application.isMobilePlatform)
			{
				NextScene();
				return;
			}

			InitKeyCodes();
			StartCoroutine(WaitGamepad());
		}

		/// <summary>
		/// Keeps each KeyCode whose name contains none of the patterns. This drops Escape, the
		/// mouse buttons and per-joystick codes such as Joystick1Button0, but keeps keyboard keys
		/// and the shared JoystickButton codes that answer for any pad.
		/// </summary>
		private void InitKeyCodes()
		{
			var keys = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
			var validKeys = new List<KeyCode>();

			var invalidKeyNamePatterns = new List<string>()
			{
				"Escape",
				"Mouse",
			};
			for(int i=0; i<10; i++)
				invalidKeyNamePatterns.Add("Joystick" + i);

			foreach(var key in keys)
			{
				bool isValid = true;
				var name = key.ToString();
				foreach(var pattern in invalidKeyNamePatterns)
				{
					if(name.IndexOf(pattern) > -1)
					{
						isValid = false;
						break;
					}
				}

				if(isValid)
				{
					validKeys.Add(key);
				}
			}

			KeyCodes = validKeys.ToArray();
		}

		private IEnumerator WaitGamepad()
		{
			var wait = new WaitForSeconds(1f);
			while(enabled)
			{
				var joysticks = Input.GetJoystickNames();
				if(joysticks.Length == 0)
				{
					// A disconnect throws away the calibration progress, and the next connection
					// starts again from the first button.
					if(CalibrateGamepadCoroutine != null)
					{
						StopCoroutine(CalibrateGamepadCoroutine);
						CalibrateGamepadCoroutine = null;
						AnalyticsApi.LogEvent(gameObject.name, "gamepad.disconnected");
						Debug.Log("Gamepad Disconnected");
					}
					ConnectVew.gameObject.SetActive(true);
					CalibrationVew.gameObject.SetActive(false);
				}
				else
				{
					if(CalibrateGamepadCoroutine == null)
					{
						ConnectVew.gameObject.SetActive(false);
						CalibrationVew.gameObject.SetActive(true);
						CalibrateGamepadCoroutine = StartCoroutine(CalibrateGamepad());

						AnalyticsApi.LogEvent(gameObject.name, "gamepad.connected", "name", joysticks[0]);
						Debug.Log("Gamepad Connected");
					}
				}

				yield return wait;
			}
		}

		private IEnumerator CalibrateGamepad()
		{
			GamePadIcon.ResetColors(GamePadIcon.DarkColor);
			GamePadIcon.BlinkOn(GamePadIcon.Action1);

			var buttons = new ButtonSetup[]
			{
				new ButtonSetup() { Image = GamePadIcon.Action1, Controll = InputControlType.Action1 },
				new ButtonSetup() { Image = GamePadIcon.Action2, Controll = InputControlType.Action2 },
				new ButtonSetup() { Image = GamePadIcon.Action3, Controll = InputControlType.Action3 },
				new ButtonSetup() { Image = GamePadIcon.Action4, Controll = InputControlType.Action4 },
				new ButtonSetup() { Image = GamePadIcon.Start, Controll = InputControlType.Start },
			};

			// Index into buttons of the control being asked for; it also picks which icon blinks.
			var image_index = 0;
			var map = GamepadMapping.GetCurrentMapping();
			// Keys bound in this run, mapped to the control each was given, so that no key is
			// bound twice.
			var used_keys = new Dictionary<KeyCode,InputControlType>();

			string multi_key_pressed_pattern = string.Empty;

			// A saved mapping with a repeated key is emptied here, so it can never pass the skip
			// test below.
			ValidateMapping(map);

			// main loop
			while(enabled)
			{
				var button = buttons[image_index];

				var pressed_key = (KeyCode)0;
				var used_key = (KeyCode)0;

				// Retries every frame until one frame has a new key and no taken key; pressing a
				// new and a taken key together is ignored.
				while(pressed_key == 0 || used_key != 0)
				{
					// wait for controll input
					pressed_key = (KeyCode)0;
					used_key = (KeyCode)0;

					var all_pressed_keys = new List<string>();
					for(int i=0; i<KeyCodes.Length; i++)
					{
						var key = KeyCodes[i];
						var pressed = Input.GetKeyDown(key);
						if(pressed)
						{
							all_pressed_keys.Add(key.ToString());

							if(!used_keys.ContainsKey(key))
							{
								// When several new keys go down in the same frame, the first one
								// in KeyCodes order wins.
								if(pressed_key == 0)
									pressed_key = key;
							}
							else
							{
								used_key = key;
							}
						}
					}

					if(all_pressed_keys.Count > 1)
					{
						string pressed_key_names = string.Join(" | ", all_pressed_keys.ToArray());
						string action_name = button.Controll.ToString();
						string pattern = action_name + " : " + pressed_key_names;

						// Logs only when the action and key set differ from the last multi-press
						// that was logged.
						if(pattern != multi_key_pressed_pattern)
						{
							multi_key_pressed_pattern = pattern;
							AnalyticsApi.LogEvent(gameObject.name, "button.multi", "joy", GetJoystickNames(), "keys", pressed_key_names, "action", action_name);
						}
					}


					if(used_key != 0)
					{
						AnalyticsApi.LogEvent(gameObject.name, "button.used", "joy", GetJoystickNames(), "key", used_key.ToString(), "action", button.Controll.ToString(), "used", used_keys[used_key].ToString());
						
						if(ShowButtonUsedWarningCoroutine != null)
							StopCoroutine(ShowButtonUsedWarningCoroutine);
						// Passes the control that already holds the key, so pressing Action1's key
						// while Action2 is being asked for flashes the Action1 icon.
						ShowButtonUsedWarningCoroutine = StartCoroutine(ShowButtonUsedWarning(buttons, used_keys[used_key]));
					}

					yield return null;
				}

				// enter game skip
				if(image_index == 0 && map.Buttons.ContainsKey(button.Controll) && map.Buttons[button.Controll] == pressed_key)
				{
					// Clearing enabled ends both polling loops; StopAllCoroutines then also ends
					// any warning that is still running.
					enabled = false;
					NextScene();
					StopAllCoroutines();
					yield break;
				}
				else
				{
					// first key pressed
					if(image_index == 0)
					{
						// The keys go into a new mapping that replaces the current one only when
						// complete, so a run cut short by a disconnect leaves no partial mapping.
						map = new GamepadMapping();
						used_keys.Clear();
					}

					used_keys.Add(pressed_key, button.Controll);
					map.Buttons.Add(button.Controll, pressed_key);

					GamePadIcon.BlinkOff(button.Image);
					button.Image.color = GamePadIcon.DarkColor;
					image_index++;
					// After the fifth press, Start, the mapping is complete and gets logged and
					// saved.
					if(image_index == buttons.Length)
					{

						GamepadMapping.GetCurrentMapping().Buttons = map.Buttons;
						AnalyticsApi.LogEvent("GamePadCalibration", "gamepad.calibrated", (SimpleJSON.JSONNode)map.Serialize());
						enabled = false;
						GamepadMapping.Save();
						NextScene();
						StopAllCoroutines();
						yield break;
					}
					else
					{
						GamePadIcon.BlinkOn(buttons[image_index].Image);
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Empties the whole mapping if any two controls share a key; otherwise it leaves the
		/// mapping untouched.
		/// </summary>
		private void ValidateMapping(GamepadMapping map)
		{
			var keysUsed = new List<KeyCode>();
			bool validationFailed = false;

			foreach(var key in map.Buttons.Values)
			{
				if(keysUsed.Contains(key))
				{
					validationFailed = true;
					break;
				}
				keysUsed.Add(key);
			}

			if(validationFailed)
			{
				AnalyticsApi.LogEvent(gameObject.name, "saved.mapping.invalid");
				map.Buttons.Clear();
			}
		}

		/// <summary>
		/// Shows the warning for two seconds and turns the owning icon red for one. If a newer
		/// warning stops this one, the flash started here still runs on and restores the colour.
		/// </summary>
		private IEnumerator ShowButtonUsedWarning(ButtonSetup[] buttons, InputControlType control)
		{
			ButtonUsedWarningImage.enabled = true;
			ButtonUsedWarningText.enabled = true;

			foreach(var btn in buttons)
			{
				if(btn.Controll == control)
				{
					StartCoroutine(ShowUsedButton(btn.Image));
				}
			}

			yield return new WaitForSeconds(2f);

			ButtonUsedWarningImage.enabled = false;
			ButtonUsedWarningText.enabled = false;
			ShowButtonUsedWarningCoroutine = null;
		}

		private IEnumerator ShowUsedButton(Image image)
		{
			image.color = Color.red;
			yield return new WaitForSeconds(1f);
			image.color = GamePadIcon.DarkColor;
		}

		private void NextScene()
		{
			Game.NextScene();
		}

		/// <summary>
		/// Joins the connected joystick names with " / " for analytics, or returns "[null]" when
		/// none are connected.
		/// </summary>
		public static string GetJoystickNames()
		{
			var allJoysticks = Input.GetJoystickNames();
			return allJoysticks.Length > 0 ? string.Join(" / ", allJoysticks) : "[null]";
		}
	}
}
