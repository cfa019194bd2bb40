/*
 * Networked point pickup that, when collected, spawns a pooled effect at its own pose. The effect
 * gets the same spin speed as the pickup's child Rotate.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio {
    public class NetworkPointPickup : NetworkPickup {

        public override void Pickup () {
            PoolItem fx = PoolManager.Pool("PointPickupFX", transform.position, transform.rotation);
            Rotate rot = fx.GetComponent<Rotate>();
            rot.Speed = GetComponentInChildren<Rotate>().Speed;

            base.Pickup();
        }

    }

}
