/*
 * Networked ammo pickup that is collected when a player touches it, unless that player's ammo
 * count is exactly 100. Before returning to the pool it stops all motion.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio {
    public class NetworkAmmoPickup : NetworkPickup {
        private Rigidbody rigidbody;

        protected override void Awake () {
            base.Awake();
            rigidbody = GetComponent<Rigidbody>();
        }

        public override void Release () {
            if (rigidbody != null) {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
            base.Release();
        }

        protected override void ColliderWithPlayer (GameObject other) {
            // The touching object must carry a WeaponManagerLocal. The count test checks for
            // equality only, so any other count plays the sound and collects the pickup.
            WeaponManagerLocal shoot = other.GetComponent<WeaponManagerLocal>();
            if (shoot.AmmoCount == 100) return;
            SoundManager.Play(SoundName, transform.position);
            Pickup();
        }

    }

}
