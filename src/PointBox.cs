/*
 * Breakable box that releases a point pickup when the player shoots it. ApplyHit accepts one
 * player shot until Restore is called, then hides the box and plays a pooled effect. If
 * PointPickupPrefabName is set, it also spawns the pickup after two frames and pushes it along the
 * box's forward axis. Collecting the pickup returns it to the pool and raises OnPickuped. A touch
 * from an object tagged "Lazer" calls Restore, which makes the box solid and visible again and
 * returns any pickup still out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {

    [RequireComponent(typeof(SectionMember))]
    public class PointBox : MonoBehaviour, IHitHandler {
        public event System.Action<PointBox, BasePickup> OnPickuped;

        public string PointPickupPrefabName;
        public string DestroyFXName = "PointBoxDestroyFX";
        public float PushForce;

        private Renderer render;
        private Collider collider;
        private PointPickup pickup;
        private bool point_spawned;
        private bool point_exited;

        private void Start () {
            render = GetComponent<Renderer>();
            collider = GetComponent<Collider>();
        }

        public void Restore () {
            point_spawned = false;
            point_exited = false;
            render.enabled = true;
            collider.enabled = true;
            collider.isTrigger = false;

            // Both handlers are removed before release, so the pooled pickup keeps none of this
            // box's callbacks.
            if (pickup != null) {
                pickup.GetComponent<TriggerProxy>().OnTrigger -= OnPointTrigger;
                pickup.OnPickuped -= OnPointPickuped;
                pickup.Release();
                pickup = null;
            }
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount) {
            if (source_type != HitSourceType.PlayerShoot) return false;
            // point_spawned blocks repeat hits until Restore clears it. Every path returns false.
            if (point_spawned) return false;
            point_spawned = true;
            StartCoroutine(SpawnPickupPoint());
            return false;
        }

        private IEnumerator SpawnPickupPoint () {
            render.enabled = false;
            collider.enabled = false;
            PoolItem fx_item = PoolManager.Pool(DestroyFXName);
            fx_item.Activate(transform.position, Quaternion.identity);
            // The destroy effect returns to the pool after one second.
            fx_item.AutoRelease(1f);

            if (!string.IsNullOrEmpty(PointPickupPrefabName)) {
                // Two frames pass before the pickup appears; the box collider is already disabled
                // by this point.
                yield return null;
                yield return null;

                pickup = (PointPickup)PoolManager.Pool(PointPickupPrefabName);
                pickup.Activate(transform.position, Quaternion.identity);
                pickup.OnPickuped += OnPointPickuped;
                pickup.GetComponent<TriggerProxy>().OnTrigger += OnPointTrigger;

                if (PushForce > 0f) {
                    Rigidbody rb = pickup.GetComponent<Rigidbody>();
                    // AddForce uses its default force mode, so PushForce acts as a force over one
                    // physics step rather than as an impulse.
                    rb.AddForce(transform.forward * PushForce);
                }
            }

            yield return null;
        }

        private void OnPointPickuped (BasePickup pickup) {
            pickup.OnPickuped -= OnPointPickuped;
            pickup.GetComponent<TriggerProxy>().OnTrigger -= OnPointTrigger;
            pickup.Release();
            this.pickup = null;
            // The event receives the pickup after it has already gone back to the pool.
            if (OnPickuped != null) OnPickuped(this, pickup);
        }

        private void OnPointTrigger (TriggerProxy trigger, GameObject other) {
            if (other.CompareTag("Lazer")) Restore();
        }

    }

}
