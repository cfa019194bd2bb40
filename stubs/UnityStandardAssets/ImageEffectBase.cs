// Stand-in for Unity Standard Assets' ImageEffects.ImageEffectBase: an image effect that needs a
// shader and builds its material from it. Nothing is drawn by the engine stand-in.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        Material m_material;

        // Without a shader the effect cannot run and switches itself off.
        protected virtual void Start()
        {
            if (shader == null)
                enabled = false;
        }

        protected Material material
        {
            get
            {
                if (m_material == null)
                    m_material = new Material(shader);
                return m_material;
            }
        }
    }
}
