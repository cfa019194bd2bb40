/*
 * Runs the same press-each-button calibration flow on mobile: Action1–Action4 and then Start are
 * bound one at a time, the mapping is saved, and the next scene loads. A once-a-second WaitGamepad
 * poll decides whether the connect view or the calibration view shows, and it starts or stops
 * CalibrateGamepad as joysticks come and go. Each fresh key goes into the GamepadMapping and into
 * a reverse table of taken keys. A taken key instead triggers a two-second warning that points at
 * its owner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using InControl;
using UnityEngine.UI;

namespace Oblerio
{
	public class GamepadCalibrationFull : MonoBehaviour
	{
		public Transform CalibrationVew;
		public Transform ConnectVew;

		public GamePadIcon GamePadIcon;
		public Image ButtonUsedWarningImage;
		public Text ButtonUsedWarningText;

		public bool SkipInEditor = true;

		private Coroutine CalibrateGamepadCoroutine;
		/// <summary>
		/// Lets each new warning cancel the one before it, so the two-second timer restarts.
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
			// Editor runs with SkipInEditor set, and all non-mobile builds, skip calibration and
			// load the next scene at once.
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
		/// Filters KeyCode by name. Any name containing Escape, Mouse or Joystick followed by a
		/// digit is left out, so only keyboard keys and the any-pad JoystickButton codes are
		/// polled.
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
					// Losing the pad discards calibration progress, and the next connection begins
					// again at Action1.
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

			// Selects both the control being bound and the icon that blinks.
			var image_index = 0;
			var map = GamepadMapping.GetCurrentMapping();
			// Reverse lookup from bound key to control; it is what rejects a key that has already
			// been given out.
			var used_keys = new Dictionary<KeyCode,InputControlType>();

			string multi_key_pressed_pattern = string.Empty;

			// Clears a saved mapping that repeats a key, so it can't trigger the skip below.
			ValidateMapping(map);

			// main loop
			while(enabled)
			{
				var button = buttons[image_index];

				var pressed_key = (KeyCode)0;
				var used_key = (KeyCode)0;

				// Loops a frame at a time until a frame has a new key and no taken key; a frame
				// with both is discarded.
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
								// Among several new keys pressed in one frame, the earliest in
								// KeyCodes is used.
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

						// Suppresses repeats: the same action with the same key set is logged only
						// once in a row.
						if(pattern != multi_key_pressed_pattern)
						{
							multi_key_pressed_pattern = pattern;
							// Joystick names come from GamepadCalibration's static helper.
							AnalyticsApi.LogEvent(gameObject.name, "button.multi", "joy", GamepadCalibration.GetJoystickNames(), "keys", pressed_key_names, "action", action_name);
						}
					}


					if(used_key != 0)
					{
						AnalyticsApi.LogEvent(gameObject.name, "button.used", "joy", GamepadCalibration.GetJoystickNames(), "key", used_key.ToString(), "action", button.Controll.ToString(), "used", used_keys[used_key].ToString());
						
						if(ShowButtonUsedWarningCoroutine != null)
							StopCoroutine(ShowButtonUsedWarningCoroutine);
						// Gets the control that owns the key, e.g. pressing Action1's key during
						// the Start step flashes Action1.
						ShowButtonUsedWarningCoroutine = StartCoroutine(ShowButtonUsedWarning(buttons, used_keys[used_key]));
					}

					yield return null;
				}

				// enter game skip
				if(image_index == 0 && map.Buttons.ContainsKey(button.Controll) && map.Buttons[button.Controll] == pressed_key)
				{
					// With enabled cleared, both loops stop; StopAllCoroutines also ends a pending
					// warning.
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
					// Five buttons in all, so the fifth press completes, logs and saves the
					// mapping.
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
		/// Keeps the mapping only if every control has a distinct key; one repeat empties it.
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
		/// The warning shows for two seconds and the owning icon stays red for one. Stopping this
		/// early leaves that flash to finish on its own.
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
		/// Returns the connected joystick names joined with " / ", or "[null]" when there are none.
		/// </summary>
		public static string GetJoystickNames()
		{
			var allJoysticks = Input.GetJoystickNames();
			return allJoysticks.Length > 0 ? string.Join(" / ", allJoysticks) : "[null]";
		}
	}
}
