// Stand-in for Unity Standard Assets' CinematicEffects.Bloom: the bloom settings as plain data.
// Nothing is drawn by the engine stand-in.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class Bloom : MonoBehaviour
    {
        [System.Serializable]
        public struct Settings
        {
            public float threshold;
            public float exposure;
            public float radius;
            public float intensity;
        }

        public Settings settings = new Settings { threshold = 0.9f, exposure = 1f, radius = 2f, intensity = 0.7f };
    }
}
