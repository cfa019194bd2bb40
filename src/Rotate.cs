/*
 * Spins the object around Axis at Speed degrees per second. With UnscaledTime set, the spin
 * ignores slow-motion, and the object can also bob in a sine wave along Float.Direction around its
 * starting position.
 */
using UnityEngine;
using System;

namespace Oblerio
{
    public class Rotate : MonoBehaviour
    {
        [Serializable]public class FloatSettings
        {
            public float Speed;
            public float Amplitude;
            public Vector3 Direction = Vector3.zero;
        }

        public float Speed;
        public bool UnscaledTime;
        public Vector3 Axis = new Vector3(0f, 1f, 0f);
        /// <summary>
        /// Float only takes effect in the unscaled branch. Its Speed advances the sine phase in
        /// radians per second.
        /// </summary>
        public FloatSettings Float;

        private Vector3 pos;
        private float float_time =0f;

        void Start()
        {
            pos = transform.position;
        }

        void Update()
        {
            if (UnscaledTime)
            {
                transform.Rotate(Axis * (Speed * Time.unscaledDeltaTime));
                if (Float.Speed > 0)
                {
                    float_time += Time.unscaledDeltaTime * Float.Speed;
                    // Position is set absolutely from the position captured in Start, so any other
                    // movement of the object is overwritten while it floats.
                    transform.position = pos + Float.Direction * Mathf.Sin(float_time) * Float.Amplitude;
                }
            }
            else
            {
                transform.Rotate(Axis * (Speed * Time.deltaTime));
            }
        }

    }
}
