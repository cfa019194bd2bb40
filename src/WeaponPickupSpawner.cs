/*
 * Spawns pickups from the WeaponPickup resource and stamps each one with this spawner's
 * WeaponType.
 */
using UnityEngine;

namespace Oblerio
{
	public class WeaponPickupSpawner : PickupSpawner {
        public WeaponType WeaponType;

        /// <summary>
        /// ResourceName is set before base.Spawn; the returned item must be a WeaponPickup for the
        /// cast to succeed.
        /// </summary>
        public override BasePickup Spawn()
        {
            ResourceName = "WeaponPickup";

            var item = base.Spawn();
            var item_script = (WeaponPickup)item;
            item_script.WeaponType = WeaponType;

            return item;
        }
	}
}
