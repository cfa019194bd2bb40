/*
 * Base spawner that takes the pickup named ResourceName from the pool at its own pose and tracks
 * it until it is collected or released. Collection clears the slot and raises OnPickuped. Release
 * and disabling unsubscribe and send an unclaimed pickup back to the pool.
 */
using UnityEngine;

namespace Oblerio {
    public class PickupSpawner : MonoBehaviour {
        public event System.Action<PickupSpawner> OnPickuped;

        [HideInInspector]
        public BasePickup SpawnedObject;

        /// <summary>
        /// Hidden from the Inspector; subclasses set it in Spawn before calling the base.
        /// </summary>
        [HideInInspector]
        public string ResourceName;

        private void OnDisable () {
            if (SpawnedObject != null) {
                SpawnedObject.OnPickuped -= Object_OnPickuped;
                SpawnedObject.Release();
                SpawnedObject = null;
            }
        }

        private void Object_OnPickuped (BasePickup pickup) {
            // The handler is removed first so the reused pool object cannot call back into this
            // spawner.
            pickup.OnPickuped -= Object_OnPickuped;
            SpawnedObject = null;
            if (OnPickuped != null) OnPickuped(this);
        }

        public virtual void Release () {
            if (SpawnedObject != null) {
                SpawnedObject.OnPickuped -= Object_OnPickuped;
                SpawnedObject.Release();
                SpawnedObject = null;
            }
        }

        public virtual BasePickup Spawn () {
            SpawnedObject = (BasePickup)PoolManager.Pool(ResourceName, transform.position, transform.rotation);
            SpawnedObject.OnPickuped += Object_OnPickuped;
            return SpawnedObject;
        }

    }

}
