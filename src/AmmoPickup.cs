/*
 * Pooled ammo pickup that carries an ammo amount. Before it goes back to the pool it stops all
 * linear and angular motion, so a reused pickup starts at rest.
 */
using UnityEngine;

namespace Oblerio {
    public class AmmoPickup : BasePickup {
        public int AmmoCount = 30;

        private Rigidbody rigidbody;

        protected virtual void Awake () {
            // The Rigidbody may be absent, which is why Release checks it for null.
            rigidbody = GetComponent<Rigidbody>();
        }

        public override void Release () {
            if (rigidbody != null) {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
            base.Release();
        }
    }

}
