/*
 * An explosion effect that plays its particle systems and, once a player camera exists, runs a
 * flash sprite that faces the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Explosion1 : Explosion
    {
        public SpriteRenderer Sprite1;
        public ParticleSystem[] Particles;

        Color sprite_color1 = new Color(1, 1, 1, 0.6f);
        Color sprite_color2 = new Color(1, 1, 1, 0);
        Vector3 sprite_scale2 = Vector3.one * 1.5f;

        public override void Activate()
        {
            base.Activate();
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
            foreach (var p in Particles) p.Play();
        }

        void OnCameraSpawn(PlayerCamera cam)
        {
            StartCoroutine(AnimateSprite(cam));
        }

        IEnumerator AnimateSprite(PlayerCamera cam)
        {
            Sprite1.enabled = true;
            float i = 0;
            while (i < 1)
            {
                Sprite1.color = Color.Lerp(sprite_color1, sprite_color2, i);
                Sprite1.transform.localScale = Vector3.Lerp(Vector3.zero, sprite_scale2, i);
                // Turned every frame so the sprite keeps facing back along the camera's forward
                // direction.
                Sprite1.transform.rotation = Quaternion.LookRotation(-cam.Direction.forward);
                yield return null;
                // Advancing by twice the frame time makes the flash last half a second: alpha
                // falls from 0.6 to 0 while scale grows from 0 to 1.5.
                i += Time.deltaTime * 2;
            }
            Sprite1.enabled = false;
        }
    }
}
