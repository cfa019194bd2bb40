/*
 * Keeps one ammo pickup at this spot whenever the local player's ammo count is zero. Awake asks
 * PlayerBodySpawn for the spawned player and captures its WeaponManagerLocal. With SpawnOnLoad
 * set, enabling starts TrySpawn, which waits for that manager, listens to its ammo changes and
 * spawns a pickup when ammo reaches zero and none exists. Spawn takes the pickup from the pool and
 * may freeze its physics; OnPickup undoes that, clears the slot and raises OnPickuped. OnDisable
 * unsubscribes and returns an unclaimed pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {

    public class AmmoPickupSpawnerOnEmpty : MonoBehaviour {
        public event System.Action<AmmoPickupSpawnerOnEmpty> OnPickuped;

        public int AmmoCount = 30;
        public bool SpawnOnLoad;
        public bool RemoveRigidbody;
        public bool RemovePhysicsBox;
        [HideInInspector]
        public AmmoPickup SpawnedPickup;

        private WeaponManagerLocal shoot;
        private WaitForSeconds wait1 = new WaitForSeconds(1f);

        protected virtual void Awake () {
            FindObjectOfType<PlayerBodySpawn>().OnSpawn(PlayerBodySpawned);
        }

        private void OnEnable () {
            if (SpawnOnLoad) StartCoroutine(TrySpawn());
        }

        private void OnDisable () {
            if (shoot != null) shoot.OnAmmoCountChanged -= OnAmmoCountChanged;
            ReleasePickup();
        }

        public void ReleasePickup () {
            if (SpawnedPickup != null) {
                SpawnedPickup.OnPickuped -= OnPickup;
                SpawnedPickup.Release();
                SpawnedPickup = null;
            }
        }

        private IEnumerator TrySpawn () {
            // The first one-second wait runs even if the player is already known. After it, the
            // loop polls once per second until PlayerBodySpawned has set shoot.
            yield return wait1;

            while (shoot == null) yield return wait1;

            // Without SpawnOnLoad this subscription is never made here, so only direct calls to
            // Spawn create a pickup.
            shoot.OnAmmoCountChanged += OnAmmoCountChanged;
            if (SpawnedPickup == null && shoot.AmmoCount == 0) Spawn();
        }

        private void PlayerBodySpawned (Player player) {
            shoot = (player as LocalPlayer).Shoot;
        }

        private void OnAmmoCountChanged (WeaponManagerLocal shoot, int diff) {
            if (shoot.AmmoCount == 0 && SpawnedPickup == null) Spawn();
        }

        private void OnPickup (BasePickup pickup) {
            // The handler is removed and the physics flags are restored before the event is
            // raised. This keeps the pooled object from carrying this spawner's handler or frozen
            // state into its next use.
            pickup.OnPickuped -= OnPickup;
            SpawnedPickup = null;

            if (RemoveRigidbody) {
                Rigidbody rb = pickup.GetComponent<Rigidbody>();
                rb.isKinematic = false;
                rb.useGravity = true;
            }

            if (RemovePhysicsBox) {
                PhysicsBox pb = pickup.GetComponent<PhysicsBox>();
                pb.enabled = true;
            }

            if (OnPickuped != null) OnPickuped(this);
        }

        public virtual void Spawn () {
            SpawnedPickup = (AmmoPickup)PoolManager.Pool("AmmoPickup", transform.position, transform.rotation);
            SpawnedPickup.AmmoCount = AmmoCount;
            SpawnedPickup.OnPickuped += OnPickup;

            if (RemoveRigidbody) {
                Rigidbody rb = SpawnedPickup.GetComponent<Rigidbody>();
                rb.isKinematic = true;
                rb.useGravity = false;
            }

            if (RemovePhysicsBox) {
                PhysicsBox pb = SpawnedPickup.GetComponent<PhysicsBox>();
                pb.enabled = false;
            }
        }

        private void OnDrawGizmos () {
            Gizmos.color = new Color(1f, 1f, 0.5f, 0.5f);
            // A two-unit cube raised by one unit sits with its base on the spawn point.
            Gizmos.DrawCube(transform.position + Vector3.up, Vector3.one * 2f);
        }

    }

}
