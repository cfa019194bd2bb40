using UnityEngine;

namespace Oblerio {
    public class HealthPickupSpawner : PickupSpawner {
        public int Count;

        public override BasePickup Spawn () {
            ResourceName = "HealthPickup";
            BasePickup pickup = base.Spawn();
            HealthPickup ammo = (HealthPickup)pickup;
            ammo.Count = Count;
            return pickup;
        }

    }

}
