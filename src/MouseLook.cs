using UnityEngine;

namespace Oblerio {
    // An expansion of Unity's MouseLook script
    public class MouseLook : MonoBehaviour {
        
        public float startDelay;
        public bool IsActive = true;
        
        private int skipFrames = 10;

        // Linking the Mouse script in the inspector.
        public SmoothMouse Mouse;
        
        public UnityEngine.Transform YawTarget;
        public UnityEngine.Transform PitchTarget;
        
        public float RollScale = 5;
        public float RollSpeedIn = 0.1f;
        public float RollSpeedOut = 0.1f;
        
        public float GamepadLookSensitivity;
        [HideInInspector]
        public bool InvertGamepadY = false;
        
        private PlayerInputAction look_horizontal;
        private PlayerInputAction look_vertical;
        
        private float current_roll = 0;
        private float current_roll_speed = 0;
        
        //Ability to limit the rotation of the Yaw and Pitch.
        public Vector2 RotationPitchLimit = new Vector2(90, -90);
        public Vector2 RotationYawLimit = new Vector2(-360, 360);
        //Used internally to keep track of the Yaw and Pitch rotations.
        protected float m_Pitch = 0.0f;
        protected float m_Yaw = 0.0f;
        //Used to regulate Initial Orientation.
        protected Vector2 m_InitialRotation = Vector2.zero;

        void Start() {
            look_horizontal = PlayerInput.GetAxis("LookHorizontal");
            look_vertical = PlayerInput.GetAxis("LookVertical");

            // Checks to see if the Mouse is linked, and if not, finds it and links it.
            if (Mouse == null) {
                Mouse = GetComponent<SmoothMouse>();
            }
            if (Mouse == null) {
                Mouse = FindObjectOfType<SmoothMouse>();
            }
            
            if (Mouse == null) {
                enabled = false;
                return;
            }
            
            if (YawTarget == null) {
                YawTarget = transform;
            }
            if (PitchTarget == null) {
                PitchTarget = transform;
            }

            m_InitialRotation = new Vector2(PitchTarget.eulerAngles.y, PitchTarget.eulerAngles.x);
        }

        void Update()
        {
            //Logic
            if (!IsActive)
            {
                return;
            }
            
            if (skipFrames > 0)
            {
                skipFrames--;
                return;
            }
            // Adds the rotation values to Vector2's x and y.
            m_Yaw += Mouse.Mouse.InputVector.x * (MouseSettings.SensitivityVal + Mouse.Mouse.AccelerationRate);
            m_Pitch -= Mouse.Mouse.InputVector.y * (MouseSettings.SensitivityVal + Mouse.Mouse.AccelerationRate);
            
            m_Yaw += look_horizontal.Value * GamepadLookSensitivity * Time.unscaledDeltaTime;
            
            if (InvertGamepadY)
            {
                m_Pitch += look_vertical.Value * GamepadLookSensitivity * Time.unscaledDeltaTime;
            }
            else
            {
                m_Pitch -= look_vertical.Value * GamepadLookSensitivity * Time.unscaledDeltaTime;
            }
            
            //Wrap values to avoid floating point precision errors
            m_Yaw = m_Yaw < -360.0f ? m_Yaw += 360.0f : m_Yaw;
            m_Yaw = m_Yaw > 360.0f ? m_Yaw -= 360.0f : m_Yaw;
            
            m_Yaw = Mathf.Clamp(m_Yaw, RotationYawLimit.x, RotationYawLimit.y);
            
            //Wrap values to avoid floating point precision errors
            m_Pitch = m_Pitch < -360.0f ? m_Pitch += 360.0f : m_Pitch;
            m_Pitch = m_Pitch > 360.0f ? m_Pitch -= 360.0f : m_Pitch;
            
            m_Pitch = Mathf.Clamp(m_Pitch, -RotationPitchLimit.x, -RotationPitchLimit.y);
            
            float next_target_roll = look_horizontal.Value * RollScale;
            
            if (next_target_roll > 3 && current_roll < next_target_roll ||
                next_target_roll < -3 && current_roll > next_target_roll)
            {
                current_roll_speed = Mathf.Lerp(current_roll_speed, RollSpeedIn, 0.1f);
            }
            else
            {
                current_roll_speed = Mathf.Lerp(current_roll_speed, RollSpeedOut, 0.1f);
            }
            
            current_roll = Mathf.Lerp(current_roll, next_target_roll, current_roll_speed);
        }
        
        void LateUpdate()
        {
            // Rotation on the Yaw, used in situations where a controller is needed, instead of using parent gameobjects.
            var orientationYaw = Quaternion.AngleAxis(m_Yaw + m_InitialRotation.x, Vector3.up);
            var orientationPitch = Quaternion.AngleAxis(0, Vector3.left);
            YawTarget.rotation = NaNSafe.Quaternion(orientationYaw * orientationPitch, YawTarget.rotation);

            // Rotation on the Pitch.
            orientationPitch = Quaternion.AngleAxis(-m_Pitch - m_InitialRotation.y, Vector3.left);
            PitchTarget.rotation = NaNSafe.Quaternion(orientationYaw * orientationPitch, PitchTarget.rotation);
            
            PitchTarget.localEulerAngles += Vector3.forward * current_roll;
        }
    }

}
