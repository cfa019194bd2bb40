/*
 * The gamepad layout learned by GamepadCalibration: the Unity key that answers for each InControl
 * control. There is one current mapping, loaded on first use from PlayerPrefs as a JSON object of
 * control name to key name; Save writes it back. MobilePlayerInput reads a mapped control through
 * its key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using SimpleJSON;

namespace Oblerio
{
	public class GamepadMapping
	{
		const string PREFS_KEY = "settings.input.gamepad.mapping";

		static GamepadMapping current;

		public Dictionary<InputControlType, KeyCode> Buttons = new Dictionary<InputControlType, KeyCode>();

		public static GamepadMapping GetCurrentMapping()
		{
			if(current == null)
			{
				current = new GamepadMapping();
				var node = JSON.Parse(PlayerPrefs.GetString(PREFS_KEY, "{}"));
				// Entries with a name that is no longer a control or key are dropped.
				foreach(InputControlType control in Enum.GetValues(typeof(InputControlType)))
				{
					KeyCode key;
					if(node[control.ToString()] != null && Enum.TryParse(node[control.ToString()].Value, out key))
						current.Buttons[control] = key;
				}
			}
			return current;
		}

		public static void Save()
		{
			PlayerPrefs.SetString(PREFS_KEY, GetCurrentMapping().Serialize().ToString());
			PlayerPrefs.Save();
		}

		public JSONClass Serialize()
		{
			var node = new JSONClass();
			foreach(var pair in Buttons)
				node[pair.Key.ToString()] = pair.Value.ToString();
			return node;
		}
	}
}
