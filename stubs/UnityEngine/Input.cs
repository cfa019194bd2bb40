// Stand-in for UnityEngine.Input, KeyCode and Gyroscope. Keys, buttons, axes, the mouse, the gyro and the
// joystick names are set by the host through the Set* methods (stand-in only); a press or a release counts
// as Down/Up until the end of the next Engine.Step (Engine.EndOfFrame clears the edges).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    public class Gyroscope
    {
        public Vector3 userAcceleration;
    }

    public static class Input
    {
        sealed class Switches<T>
        {
            readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();

            public void Set(T key, bool pressed)
            {
                if (pressed && held.Add(key))
                    down.Add(key);
                else if (!pressed && held.Remove(key))
                    up.Add(key);
            }

            public bool Held(T key) { return held.Contains(key); }
            public bool Down(T key) { return down.Contains(key); }
            public bool Up(T key) { return up.Contains(key); }

            public void EndFrame()
            {
                down.Clear();
                up.Clear();
            }
        }

        static readonly Switches<KeyCode> keys = new Switches<KeyCode>();
        static readonly Switches<string> buttons = new Switches<string>();
        static readonly Switches<int> mouse = new Switches<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];
        public static readonly Gyroscope gyro = new Gyroscope();
        public static Vector3 mousePosition { get; set; }

        static Input()
        {
            Engine.EndOfFrame += () =>
            {
                keys.EndFrame();
                buttons.EndFrame();
                mouse.EndFrame();
            };
        }

        public static void SetKey(KeyCode key, bool pressed) { keys.Set(key, pressed); }
        public static void SetButton(string name, bool pressed) { buttons.Set(name, pressed); }
        public static void SetMouseButton(int button, bool pressed) { mouse.Set(button, pressed); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetJoystickNames(params string[] names) { joysticks = names; }

        public static bool GetKey(KeyCode key) { return keys.Held(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Down(key); }
        public static bool GetKeyUp(KeyCode key) { return keys.Up(key); }
        public static bool GetButton(string name) { return buttons.Held(name); }
        public static bool GetButtonDown(string name) { return buttons.Down(name); }
        public static bool GetMouseButton(int button) { return mouse.Held(button); }
        public static bool GetMouseButtonDown(int button) { return mouse.Down(button); }

        /// <summary>
        /// A name never set reads 0 and a set value comes back exactly as given, with no smoothing,
        /// unlike Unity, which throws for an axis not set up in the Input Manager and can smooth
        /// GetAxis by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string name)
        {
            float v;
            return axes.TryGetValue(name, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string name)
        {
            return GetAxis(name);
        }

        public static string[] GetJoystickNames()
        {
            return (string[])joysticks.Clone();
        }
    }
}
