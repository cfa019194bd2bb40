/*
 * Turns a gamepad's horizontal look axis into yaw for YawTarget and PitchTarget, in one of four
 * modes saved in PlayerPrefs. Update accumulates yaw according to the mode. LateUpdate applies it
 * on top of the initial rotation captured in Start, with m_Pitch left at zero. The static methods
 * read, save and cycle the mode and push a new one to the active instance. Start disables the
 * component when a joystick with one particular name is connected.
 */
using UnityEngine;

namespace Oblerio
{
    public class GamePadLook : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key; the mode is stored as its int value.
        /// </summary>
        private const string PREFS_KEY = "settings.input.gamepad.look.mode";

        public Vector2 RotationPitchLimit = new Vector2(90f, -90f);
        public Vector2 RotationYawLimit = new Vector2(-360f, 360f);
        public Transform YawTarget;
        public Transform PitchTarget;
        public float Sensitivity;
        // The current pitch since the start of the scene
        private float m_Pitch;
        // The current yaw since the start of the scene
        private float m_Yaw;
        /// <summary>
        /// x holds the initial yaw (euler y) and y the initial pitch (euler x).
        /// </summary>
        private Vector2 m_InitialRotation = Vector2.zero;
        /// <summary>
        /// Stays null when Start disables the component, and Update checks for that.
        /// </summary>
        PlayerInputAction look_horizontal;

        RotateMode Mode;

        void Start()
        {
            var joysticks = Input.GetJoystickNames();
            // An exact name match disables the component before the axis is fetched.
            foreach (var j in joysticks) if (j == "Wireless Controller") enabled = false;
            if (!enabled) return;

            look_horizontal = PlayerInput.GetAxis("LookHorizontal");
            m_InitialRotation = new Vector2(PitchTarget.eulerAngles.y, PitchTarget.eulerAngles.x);
        }

        private void OnEnable()
        {
            // Reread on every enable, so a mode saved while disabled takes effect.
            Mode = GetSettings();
        }

        bool is_pushed;
        float next_step;

        void Update()
        {
            if (look_horizontal == null) return;
            switch (Mode)
            {
                case RotateMode.Constant:
                    // Above the 0.5 deadzone, turns at a fixed half Sensitivity degrees per
                    // second, whatever the deflection.
                    if (look_horizontal.Value >= 0.5f)
                    {
                        m_Yaw += 0.5f * Sensitivity * Time.unscaledDeltaTime;
                    }
                    else if (look_horizontal.Value <= -0.5f)
                    {
                        m_Yaw -= 0.5f * Sensitivity * Time.unscaledDeltaTime;
                    }
                    break;
                case RotateMode.Push:
                    // One 45 degree turn per push beyond 0.9; the stick must return inside 0.3
                    // before the next, so holding turns once.
                    if (!is_pushed)
                    {
                        if (look_horizontal.Value > +0.9f)
                        {
                            is_pushed = true;
                            m_Yaw += 45;
                        }
                        else if (look_horizontal.Value < -0.9f)
                        {
                            is_pushed = true;
                            m_Yaw -= 45;
                        }
                    }
                    else if (look_horizontal.Value < 0.3f && look_horizontal.Value > -0.3f)
                    {
                        is_pushed = false;
                    }
                    break;
                case RotateMode.Raw:
                    // Proportional: with deflection 0.5 and Sensitivity 100, yaw changes by 50
                    // degrees per second.
                    var value = look_horizontal.Value * Sensitivity * Time.unscaledDeltaTime;
                    m_Yaw += value;
                    break;
                case RotateMode.Steps:
                    // While the stick is held past 0.9, turns 30 degrees every 0.15 seconds, about
                    // 200 degrees per second.
                    if (Time.unscaledTime > next_step)
                    {
                        if (look_horizontal.Value > +0.9f)
                        {
                            next_step = Time.unscaledTime + 0.15f;
                            m_Yaw += 30;
                        }
                        else if (look_horizontal.Value < -0.9f)
                        {
                            next_step = Time.unscaledTime + 0.15f;
                            m_Yaw -= 30;
                        }
                    }
                    break;
            }

            // Wraps once by 360 past either bound, e.g. 370 becomes 10, then clamps to
            // RotationYawLimit.
            m_Yaw = m_Yaw < -360 ? m_Yaw += 360 : m_Yaw;
            m_Yaw = m_Yaw > 360 ? m_Yaw -= 360 : m_Yaw;
            m_Yaw = Mathf.Clamp(m_Yaw, RotationYawLimit.x, RotationYawLimit.y);
        }

        void LateUpdate()
        {
            // Zero pitch, so YawTarget turns only about the up axis.
            var yawQua = Quaternion.AngleAxis(m_Yaw + m_InitialRotation.x, Vector3.up);
            var pitchQua = Quaternion.AngleAxis(0, Vector3.left);
            YawTarget.rotation = NaNSafe.Quaternion(yawQua * pitchQua, YawTarget.rotation);

            // Negated because the rotation is about Vector3.left.
            pitchQua = Quaternion.AngleAxis(-m_Pitch - m_InitialRotation.y, Vector3.left);
            PitchTarget.rotation = NaNSafe.Quaternion(yawQua * pitchQua, PitchTarget.rotation);
        }

        public static RotateMode GetSettings()
        {
            // Raw is the mode when nothing is saved.
            if (!PlayerPrefs.HasKey(PREFS_KEY)) return RotateMode.Raw;
            return (RotateMode)PlayerPrefs.GetInt(PREFS_KEY);
        }


        public static void SetSettings(RotateMode mode)
        {
            PlayerPrefs.SetInt(PREFS_KEY, (int)mode);
            PlayerPrefs.Save();
            // Only the instance FindObjectOfType returns gets the new mode.
            var look = FindObjectOfType<GamePadLook>();
            if (look != null)
            {
                look.Mode = mode;
            }
        }

        /// <summary>
        /// Cycles Raw, Constant, Push, Steps, then back to Raw, saving each change.
        /// </summary>
        public static void ToggleSettings()
        {
            var mode = GetSettings();
            switch (mode)
            {
                case RotateMode.Raw: SetSettings(RotateMode.Constant); break;
                case RotateMode.Constant: SetSettings(RotateMode.Push); break;
                case RotateMode.Push: SetSettings(RotateMode.Steps); break;
                case RotateMode.Steps: SetSettings(RotateMode.Raw); break;
            }
        }

        /// <summary>
        /// Values are saved as ints, so reordering changes stored settings.
        /// </summary>
        public enum RotateMode
        {
            Raw, // Новое Дефолтное
            Constant, // Старое
            Push,     // Билдр из телефона
            Steps,
        }
    }
}
