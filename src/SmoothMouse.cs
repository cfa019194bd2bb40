/*
 * Turns raw mouse axis readings into a smoothed look vector and, when enabled, an acceleration
 * rate. The serializable MouseInput holds the settings and a short history of per-frame moves. The
 * MonoBehaviour's Update forwards each frame to MouseInput.Update, which reads the axes, scales
 * them by frame time and buffers them. It then writes the weighted average to InputVector and a
 * magnitude-based AccelerationRate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Oblerio
{
    public class SmoothMouse : MonoBehaviour
    {
        [Serializable]
        public class MouseInput
        {
            [HideInInspector]
            public Vector2 InputVector = Vector2.zero;
            [HideInInspector]
            public float AccelerationRate;

            private Vector2 m_Move = Vector2.zero;
            private List<Vector2> m_SmoothBuffer = new List<Vector2>();

            public int SmoothSteps = 10;
            public float SmoothWeight = 0.5f;
            public float AccelerationThreshold = 0.4f;
            public bool Acceleration = false;

            private float prev_time = 0f;
            private float max_delta = 0;
            private float min_delta = float.MaxValue;

            /// <summary>
            /// Call once per frame. Delta is frame time relative to a 60 fps frame: 0.0167 s gives
            /// about 1, while a 0.1 s hitch is clamped to 0.05 s and gives 3, so one slow frame can
            /// at most triple the move.
            /// </summary>
            public void Update()
            {
                // Times 60 cause InputVector values are calculated from GetAxisRaw and when timeScale and delta is present, not the same exact values are passed for each. 
                float Delta = Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.05f) * 60f;

                // Get Current Input Bindings from the Input Manager
                m_Move.x = Input.GetAxisRaw("Mouse X") * Delta;
                m_Move.y = Input.GetAxisRaw("Mouse Y") * Delta;

                // Buffer Input Vectors
                SmoothSteps = Mathf.Clamp(SmoothSteps, 1, 20);
                // Both settings are clamped and written back every frame, so out-of-range
                // inspector values are corrected: steps stay within 1 to 20 and the weight within
                // 0 to 1.
                SmoothWeight = Mathf.Clamp01(SmoothWeight);

                // Reduce buffer list until it reaches step value
                while (m_SmoothBuffer.Count > SmoothSteps)
                {
                    // Trimming happens before the add, so the buffer holds up to SmoothSteps plus
                    // one entries.
                    m_SmoothBuffer.RemoveAt(0);
                }

                m_SmoothBuffer.Add(m_Move);

                // Calculate Input Weight
                float weight = 1;
                Vector2 smoothInputVector = Vector2.zero;
                float accumulation = 0;

                // Walks from the newest entry backwards and shrinks the weight each step by
                // SmoothWeight / Delta; at Delta 1 and weight 0.5 the entries count 1, 0.5, 0.25,
                // so recent moves dominate.
                for (int i = m_SmoothBuffer.Count - 1; i > 0; --i)
                {
                    smoothInputVector += m_SmoothBuffer[i] * weight;
                    accumulation += 1f * weight;
                    weight *= SmoothWeight / Delta;

                }

                // Keeps the divisor at least 1 so the average stays defined when the loop adds
                // nothing.
                accumulation = Mathf.Max(1f, accumulation);

                InputVector = NaNSafe.Vector2(smoothInputVector / accumulation);

                // Calculate Smoothed Acceleration
                AccelerationRate = 0f;
                float absX = Mathf.Abs(InputVector.x);
                float absY = Mathf.Abs(InputVector.y);

                if (Acceleration)
                {
                    AccelerationRate = Mathf.Sqrt((absX * absX) + (absY * absY)) / Delta;
                    // Example: InputVector (0.3, 0.4) at Delta 1 gives a rate of 0.5, which passes
                    // the 0.4 threshold; anything at or below the threshold reads as zero.
                    AccelerationRate = AccelerationRate <= AccelerationThreshold ? 0f : AccelerationRate;
                }
            }
        }

        /// <summary>
        /// Serialized so the smoothing settings can be edited in the inspector.
        /// </summary>
        public MouseInput Mouse;

        public SmoothMouse()
        {
        }

        void Awake()
        {
        }

        void Update()
        {
            Mouse.Update();
        }
    }
}
