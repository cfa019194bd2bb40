/*
 * Lens distortion image effect built on ImageEffectBase, which supplies the material from its
 * shader. Each frame it passes strengthX as "k" and strengthY as "kcube" and renders the source
 * through that material.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Oblerio
{
    [ExecuteInEditMode]
    public class LensCorrection : ImageEffectBase
    {
        public float strengthX = 0.05f;
        public float strengthY = 0.05f;
        
        protected override void Start()
        {
            // Keeps the base class start-up checks, which run before any rendering.
            base.Start();
        }

        // Called by camera to apply image effect
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetFloat("k", strengthX);
            material.SetFloat("kcube", strengthY);
           
            Graphics.Blit(source, destination, material); 
        }
    }
}
