/*
 * An explosion effect that plays every particle system on this object and its children. Over about
 * one second, it grows the object from zero to Scale and raises the material's _Level from 0 to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Explosion2 : Explosion
    {
        public float Scale;
        public float LineWidth;

        public override void Activate()
        {
            base.Activate();
            StartCoroutine(Animate());
        }

        IEnumerator Animate()
        {
            // Renderer.material gives this renderer its own material copy, so the change does not
            // reach other explosions.
            var wave_mat = GetComponent<Renderer>().material;
            var particles = GetComponentsInChildren<ParticleSystem>();
            foreach (var p in particles) p.Play();
            float i = 0;
            while (i <= 1)
            {
                wave_mat.SetFloat("_Level", i);
                transform.localScale = Vector3.one * i * Scale;
                yield return null;
                i += Time.deltaTime;
            }
        }
    }
}
