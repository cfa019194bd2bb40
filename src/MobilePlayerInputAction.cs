/*
 * Joins several mouse, keyboard and gamepad bindings into one action. The constructor keeps the
 * binding lists, Init resolves them through a MobilePlayerInput into device buttons, and each
 * Update ORs those buttons into IsPressed and WasPressed. Init must run before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Oblerio
{
	public class MobilePlayerInputAction : PlayerInputAction
	{
		InControl.Mouse[] mouse;
		KeyCode[] keyboard;
		InControl.InputControlType[] gamepad;

		MobilePlayerInput input;
		DeviceButton[] buttons;

		public MobilePlayerInputAction(InControl.Mouse[] mouse, KeyCode[] keyboard, InControl.InputControlType[] gamepad)
		{
			this.mouse = mouse;
			this.keyboard = keyboard;
			this.gamepad = gamepad;
		}

		public void Init(MobilePlayerInput input)
		{
			this.input = input;

			// Null binding arrays are skipped; buttons are ordered mouse, then keyboard, then
			// gamepad.
			List<DeviceButton> buttons = new List<DeviceButton>();

			if (mouse != null)
			{
				foreach (var m in mouse)
					buttons.Add(input.GetButton(m));
			}

			if (keyboard != null)
			{
				foreach (var k in keyboard)
					buttons.Add(input.GetButton(k));
			}

			if (gamepad != null)
			{
				foreach (var g in gamepad)
					buttons.Add(input.GetButton(g));
			}

			this.buttons = buttons.ToArray();
		}

		public override void Update()
		{
			// Both flags restart false each call, so with no buttons they stay false; one held
			// button makes IsPressed true whatever the others report.
			IsPressed = false;
			WasPressed = false;

			foreach (var b in buttons)
			{
				IsPressed = IsPressed || b.IsPressed;
				WasPressed = WasPressed || b.WasPressed;
			}
		}
	}
}
