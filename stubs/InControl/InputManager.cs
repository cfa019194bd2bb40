// Stand-in for the InControl plugin's InputManager, InputDevice and InputControl: the active device's
// control of a type is pressed while the engine stand-in's virtual button of that name is held
// (the host's "button Action1").
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        readonly InputControlType type;

        internal InputControl(InputControlType type)
        {
            this.type = type;
        }

        public bool IsPressed
        {
            get { return Input.GetButton(type.ToString()); }
        }
    }

    public class InputDevice
    {
        public InputControl GetControl(InputControlType type)
        {
            return new InputControl(type);
        }
    }

    public static class InputManager
    {
        public static readonly InputDevice ActiveDevice = new InputDevice();
    }
}
