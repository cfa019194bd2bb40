/*
 * Spawns a "LifePickup" from the pool and copies Count onto it. The cast assumes that this pool
 * entry is a LifePickup.
 */
using UnityEngine;

namespace Oblerio {
    public class LifePickupSpawner : PickupSpawner {
        public int Count;

        public override BasePickup Spawn () {
            ResourceName = "LifePickup";
            BasePickup pickup = base.Spawn();
            LifePickup life = (LifePickup)pickup;
            life.Count = Count;
            return pickup;
        }

    }

}
