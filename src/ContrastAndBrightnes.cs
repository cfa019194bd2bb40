/*
 * Camera image effect that feeds Contrast and Brightness into a material built from Shader and
 * renders the frame through it. The material is created lazily on the first render, destroyed on
 * disable and recreated on the next render. Without a shader, the frame is copied through
 * unchanged.
 */
using UnityEngine;

namespace Oblerio
{
    [ExecuteInEditMode]
    public class ContrastAndBrightnes : MonoBehaviour
    {
        public Shader Shader;
        public float Contrast = 1f;
        public float Brightness = 1f;

        private Material material;

        void Start()
        {
            // On hardware without image effect support, the component switches itself off and
            // never renders.
            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
            }
        }       

        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            if (material == null && Shader != null)
            {
                material = new Material(Shader);
                // A material with these flags is neither saved nor unloaded automatically, which
                // is why OnDisable destroys it explicitly.
                material.hideFlags = HideFlags.HideAndDontSave;
            }

            if (material != null)
            {
                // These property names must match the ones the shader declares.
                material.SetFloat("_Contrast", Contrast);
                material.SetFloat("_Brightness", Brightness);
                Graphics.Blit(sourceTexture, destTexture, material);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }

        void OnDisable()
        {
            if (material != null)
            {
                DestroyImmediate(material);
            }
        }
    }
}
