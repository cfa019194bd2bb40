/*
 * Registers the game's named actions and axes with the mobile input base class, then calls Done to
 * finish. Each action lists optional mouse buttons, keys and one or more gamepad controls. Several
 * controls are shared, so one press can fire more than one action: Action1, for example, is bound
 * to both Jump and Click.
 */
using InControl;
using System;
using UnityEngine;

namespace Oblerio
{
    public class TpsMobilePlayerInput : MobilePlayerInput
    {
        protected override void Awake()
        {
            base.Awake();

            // Kept across scene loads so the registered bindings outlive the scene that created
            // them.
            DontDestroyOnLoad(gameObject);

            AddAction("Run", null, null, null,
                InputControlType.LeftStickButton);
            AddAction("Jump", null, new KeyCode[] { KeyCode.Space }, null,
                InputControlType.Action1, InputControlType.LeftBumper);
            AddAction("Dodge", null, new KeyCode[] { KeyCode.LeftShift }, null,
                InputControlType.RightBumper);
            AddAction("Shield", null, null, null,
                InputControlType.LeftTrigger);
            AddAction("Shoot", new Mouse[] { Mouse.LeftButton }, null, null,
                InputControlType.Action3, InputControlType.RightTrigger);
            AddAction("Zoom", new Mouse[] { Mouse.RightButton }, null, null,
                InputControlType.LeftTrigger);
            AddAction("SwitchWeapon", null, new KeyCode[] { KeyCode.Q }, null,
                InputControlType.Action4, InputControlType.RightBumper);
            AddAction("Pause", null, new KeyCode[] { KeyCode.P }, null,
                InputControlType.Start, InputControlType.Options);
            AddAction("Click", new Mouse[] { Mouse.LeftButton }, new KeyCode[] { KeyCode.Space }, null,
                InputControlType.Action1, InputControlType.Action3, InputControlType.LeftBumper);
            AddAction("Back", null, new KeyCode[] { KeyCode.Escape }, null,
                InputControlType.Action2, InputControlType.Action4);
            AddAction("Action", new Mouse[] { Mouse.RightButton }, null, null,
                InputControlType.Action2);
            AddAction("Exit", null, new KeyCode[] { KeyCode.Escape }, null);

            AddAxis("MoveHorizontal", "Horizontal");
            AddAxis("MoveVertical", "Vertical");

            // Unlike movement, the look axes name specific analog axes of joystick 1.
            AddAxis("LookHorizontal", "joystick 1 analog 2");
            AddAxis("LookVertical", "joystick 1 analog 3");

            Done();
        }
    }
}
