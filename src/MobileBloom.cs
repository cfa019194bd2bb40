/*
 * Mobile bloom that runs four passes of one material. Highlights are extracted into a quarter-size
 * buffer and blurred twice between two buffers, then the result is composited over the full image.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Oblerio
{
    [ExecuteInEditMode]
    public class MobileBloom : ImageEffectBase
    {
        public float Intensity=0.5f;

        // Called by camera to apply image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			// Quarter resolution in each axis, so a 1920x1080 source uses 480x270 buffers and the
			// blur costs about a sixteenth of the pixels.
			RenderTexture tmpBuffer1 = RenderTexture.GetTemporary(source.width / 4, source.height / 4);
			RenderTexture tmpBuffer2 = RenderTexture.GetTemporary(source.width / 4, source.height / 4);

            // set params
            material.SetFloat("_Intensity", 1-Intensity); 

            // extract highlights
            Graphics.Blit(source, tmpBuffer1, material, 0);

            // blur
            Graphics.Blit(tmpBuffer1, tmpBuffer2, material, 1);
			// The second blur writes back into tmpBuffer1, so that buffer holds the finished blur
			// that is bound as _Bloom.
			Graphics.Blit(tmpBuffer2, tmpBuffer1, material, 2);

            // compose
            material.SetTexture("_Bloom", tmpBuffer1);  
            // Intensity is sent inverted, so Intensity 0.8 reaches the shader as 0.2.
            Graphics.Blit(source, destination, material, 3); 

			// The buffers go back to Unity's pool every frame, and only after the final blit has
			// read them.
			RenderTexture.ReleaseTemporary(tmpBuffer1);
			RenderTexture.ReleaseTemporary(tmpBuffer2);
        }
    }
}
