/*
 * Spawns an ammo pickup from one of two pool names and sets its ammo amount. It can also freeze
 * the pickup's physics by making its body kinematic without gravity and by disabling its
 * PhysicsBox.
 */
using UnityEngine;

namespace Oblerio {
    public class AmmoPickupSpawner : PickupSpawner {
        public int AmmoCount;
        public bool RemoveRigidbody;
        public bool RemovePhysicsBox;
        public bool Model2;

        public override BasePickup Spawn () {
            // ResourceName must be set before base.Spawn, because that call reads it to choose the
            // pool entry.
            ResourceName = Model2 ? "AmmoPickup2" : "AmmoPickup";
            BasePickup pickup = base.Spawn();
            // The cast assumes that both pool entries hold an AmmoPickup.
            AmmoPickup ammo = (AmmoPickup)pickup;
            ammo.AmmoCount = AmmoCount;

            if (RemoveRigidbody) {
                Rigidbody rb = pickup.GetComponent<Rigidbody>();
                rb.isKinematic = true;
                rb.useGravity = false;
            }

            if (RemovePhysicsBox) {
                PhysicsBox pb = pickup.GetComponent<PhysicsBox>();
                pb.enabled = false;
            }

            return pickup;
        }

    }

}
