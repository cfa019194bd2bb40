/*
 * The mobile input base: subclasses register named actions and axes in Awake and call Done, which
 * resolves every action's bindings into device buttons. Each Update first reads every device
 * button, then refreshes every action from them. A gamepad control that GamepadCalibration mapped
 * to a key is read through that key, and any other through InControl's active device, so a
 * calibration takes effect at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Oblerio
{
	public class MobilePlayerInput : PlayerInput
	{
		GamepadMapping mapping;
		List<DeviceButton> buttons = new List<DeviceButton>();
		List<MobilePlayerInputAction> new_actions = new List<MobilePlayerInputAction>();

		protected virtual void Awake()
		{
			mapping = GamepadMapping.GetCurrentMapping();
		}

		void Update()
		{
			foreach (var button in buttons)
				button.Update();

			foreach (var action in new_actions)
				action.Update();
		}

		/// <summary>
		/// joystick holds Unity joystick key codes, bound like keyboard keys; any list may be null.
		/// </summary>
		protected void AddAction(string name, Mouse[] mouse, KeyCode[] keyboard, KeyCode[] joystick, params InputControlType[] gamepad)
		{
			var keys = new List<KeyCode>();
			if (keyboard != null)
				keys.AddRange(keyboard);
			if (joystick != null)
				keys.AddRange(joystick);

			var action = new MobilePlayerInputAction(mouse, keys.ToArray(), gamepad);
			new_actions.Add(action);
			actions[name] = action;
		}

		protected void AddAxis(string name, string axis)
		{
			actions[name] = new MobilePlayerInputAxis(axis);
		}

		protected void Done()
		{
			foreach (var action in new_actions)
				action.Init(this);
		}

		public DeviceButton GetButton(Mouse mouse)
		{
			if (mouse < Mouse.LeftButton || mouse > Mouse.MiddleButton)
				throw new ArgumentException("[MobilePlayerInput] not a mouse button: " + mouse);

			int index = mouse - Mouse.LeftButton;
			return add_button(() => Input.GetMouseButton(index));
		}

		public DeviceButton GetButton(KeyCode key)
		{
			return add_button(() => Input.GetKey(key));
		}

		public DeviceButton GetButton(InputControlType control)
		{
			return add_button(() =>
			{
				KeyCode key;
				if (mapping.Buttons.TryGetValue(control, out key))
					return Input.GetKey(key);
				return InputManager.ActiveDevice.GetControl(control).IsPressed;
			});
		}

		DeviceButton add_button(Func<bool> is_pressed)
		{
			var button = new DeviceButton(is_pressed);
			buttons.Add(button);
			return button;
		}
	}

	/// <summary>
	/// One physical button: Update reads it, and WasPressed is true only in the update where it went
	/// down.
	/// </summary>
	public class DeviceButton
	{
		Func<bool> is_pressed;

		public bool IsPressed { get; private set; }
		public bool WasPressed { get; private set; }

		public DeviceButton(Func<bool> is_pressed)
		{
			this.is_pressed = is_pressed;
		}

		public void Update()
		{
			bool pressed = is_pressed();
			WasPressed = pressed && !IsPressed;
			IsPressed = pressed;
		}
	}
}
