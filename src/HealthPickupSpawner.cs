/*
 * Spawns a "HealthPickup" from the pool and copies Count onto it. The name is set before
 * base.Spawn because that call reads it.
 */
using UnityEngine;

namespace Oblerio {
    public class HealthPickupSpawner : PickupSpawner {
        public int Count;

        public override BasePickup Spawn () {
            ResourceName = "HealthPickup";
            BasePickup pickup = base.Spawn();
            HealthPickup health = (HealthPickup)pickup;
            health.Count = Count;
            return pickup;
        }

    }

}
