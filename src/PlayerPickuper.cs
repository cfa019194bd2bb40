/*
 * Routes each pickup to a handler chosen by its exact runtime type through a dictionary built in
 * Start. Handlers add ammo, health, mission lives or point-based health, then call the pickup's
 * Pickup method. Ammo, health and life pickups also write a HUD line. A weapon pickup is handed
 * whole to the weapon manager, and this class does not call its Pickup.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Oblerio
{
    public class PlayerPickuper : MonoBehaviour
    {
        GameSession session;
        WeaponManagerLocal weapons;
        PlayerHealth health;
        /// <summary>
        /// Filled in Start; Pickup before Start would find it null.
        /// </summary>
        Dictionary<Type, Action<BasePickup>> PickupHandlers;

        void Start()
        {
            session = FindObjectOfType<GameSession>();
            weapons = GetComponent<WeaponManagerLocal>();
            health = GetComponent<PlayerHealth>();
            PickupHandlers = new Dictionary<Type, Action<BasePickup>>
            {
                { typeof(WeaponPickup), OnWeaponPickup },
                { typeof(AmmoPickup), OnAmmoPickup },
                { typeof(HealthPickup), OnHealthPickup },
                { typeof(LifePickup), OnLifePickup },
                { typeof(PointPickup), OnPointPickup }
            };
        }

        void OnWeaponPickup(BasePickup pickup)
        {
            // Consuming the pickup is left to the weapon manager.
            weapons.PickupWeapon(pickup as WeaponPickup);
        }

        void OnAmmoPickup(BasePickup pickup)
        {
            var count = (pickup as AmmoPickup).AmmoCount;
            weapons.AddAmmo(count);
            pickup.Pickup();
            HudLogCanvas.Write("AMMO: +" + count, 2f);
        }

        void OnHealthPickup(BasePickup pickup)
        {
            var count = (pickup as HealthPickup).Count;
            health.AddHealth(count);
            pickup.Pickup();
            HudLogCanvas.Write("HEALTH: +" + count, 2f);
        }

        void OnLifePickup(BasePickup pickup)
        {
            // Lives exist only in mission sessions; elsewhere the pickup is not collected.
            if (session is MissionGameSession == false) return;
            var count = (pickup as LifePickup).Count;
            var mission_session = (MissionGameSession)session;
            mission_session.LifeCount += count;
            pickup.Pickup();
            HudLogCanvas.Write("LIFE: +" + count + " (" + mission_session.LifeCount + ")", 3f);
        }

        void OnPointPickup(BasePickup pickup)
        {
            // Zero or negative values leave point pickups uncollected here.
            if (session.HealthFromPointPickups <= 0) return;
            health.AddHealth(session.HealthFromPointPickups);
            pickup.Pickup();
        }

        public void Pickup(BasePickup pickup)
        {
            // GetType is exact, so a subclass of a listed type finds no handler and is ignored.
            var type = pickup.GetType();
            if (PickupHandlers.ContainsKey(type))
            {
                PickupHandlers[type].Invoke(pickup);
            }
        }
    }
}
