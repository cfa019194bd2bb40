using System;
using UnityEngine;

namespace Oblerio
{
    /// <summary>
    /// Camera image effect that passes Color and a 0 to 1 Level to a material built from Shader and
    /// renders the frame through it. Without a shader, the frame is copied through unchanged. It
    /// also runs in the editor.
    /// </summary>
    [ExecuteInEditMode]
    public class FadeImageEffect : MonoBehaviour
    {
        public Shader Shader;
        public Color Color = Color.black;
        [Range(0f, 1f)] public float Level;

        private Material material;

        void Start()
        {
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
                // A material with these flags is neither saved nor unloaded automatically, so
                // OnDisable destroys it to avoid leaking one material per enable cycle.
                material.hideFlags = HideFlags.HideAndDontSave;
            }

            if (material != null)
            {
                material.SetColor("_Color", Color);
                material.SetFloat("_Level", Level);
                Graphics.Blit(sourceTexture, destTexture, material);
            }
            else
            {
                // With no shader assigned, a plain copy keeps the camera output visible.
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
