/*
 * Pickup carrying the WeaponType it grants; None grants an extra empty slot.
 */
using UnityEngine;

namespace Oblerio
{
    public class WeaponPickup : BasePickup
    {
        public WeaponType WeaponType;
    }
}
