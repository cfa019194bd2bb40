/*
 * Pooled effect that grows from its original scale over about 1 / FadeSpeed seconds and then
 * returns itself to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {

    public class PointPickupFX : PoolItem {
        private Vector3 baseScale;

        public float FadeSpeed = 1f;
        public float ScaleSpeed = 1f;

        private void Awake () {
            baseScale = transform.localScale;
        }

        public override void Activate () {
            base.Activate();
            StartCoroutine(Animate());
        }

        private IEnumerator Animate () {
            // Starting from baseScale on each activation undoes the growth left over from the
            // previous use.
            Vector3 scale = baseScale;
            for (float i = 0f; i < 1f; i += Time.deltaTime * FadeSpeed) {
                // Example: FadeSpeed 1, ScaleSpeed 1 and a unit base scale grow to just under 2 in
                // about one second. With FadeSpeed 0 the loop never ends and the item is never
                // released.
                scale.x = baseScale.x + i * ScaleSpeed;
                scale.y = baseScale.y + i * ScaleSpeed;
                scale.z = baseScale.z + i * ScaleSpeed;
                transform.localScale = scale;
                yield return null;
            }
            Release();
        }

    }

}
