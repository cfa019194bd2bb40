/*
 * Scrolls the material's main texture offset by Direction units per second of scaled time. Every
 * renderer using that material scrolls together.
 */
using UnityEngine;

namespace Oblerio
{
    public class TextureOffsetAnimate : MonoBehaviour
    {
        public Vector2 Direction;
        public Material Material;

        void Update()
        {
            Material.mainTextureOffset += Direction * Time.deltaTime;
        }

    }
}
