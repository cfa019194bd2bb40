/*
 * Point pickup that, when collected, can play a pooled effect matching its spin, then announces
 * "point.pickup" on the EventBus and runs the base pickup.
 */
using UnityEngine;

namespace Oblerio {
    public class PointPickup : BasePickup {
        private Rigidbody rigidbody;

        public int PountCount = 1;
        public string PickupFXPrefabName = "PointPickupFX";

        private void Awake () {
            rigidbody = GetComponent<Rigidbody>();
        }

        public override void Pickup () {
            // An empty PickupFXPrefabName skips only the effect; the event still fires.
            if (!string.IsNullOrEmpty(PickupFXPrefabName)) {
                PoolItem fx = PoolManager.Pool(PickupFXPrefabName);
                fx.Activate(transform.position, transform.rotation);
                Rotate rot = fx.GetComponent<Rotate>();
                rot.Speed = GetComponentInChildren<Rotate>().Speed; 
            }
            EventBus.Trigger("point.pickup", this);
            base.Pickup();
        }

        public override void Release () {
            // Only linear velocity is cleared before the object returns to the pool.
            if (rigidbody != null) 
                rigidbody.velocity = Vector3.zero;
            base.Release();
        }

    }

}
