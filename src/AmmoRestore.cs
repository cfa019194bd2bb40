/*
 * Keeps the local player's ammo from staying below MinAmmo by adding one round at a time. Awake
 * registers for the local player's spawn and stores that player's weapon manager. FixedUpdate then
 * counts a timer down in physics steps, adds one round each time it runs out, and restarts it
 * until the ammo count reaches MinAmmo.
 */
using UnityEngine;

namespace Oblerio
{
    public class AmmoRestore : MonoBehaviour
    {
        public int MinAmmo = 5;
        public float Interval = 1f;

        private WeaponManagerLocal weapons;
        private float timeout;

        protected virtual void Awake()
        {
            PlayerBodySpawn.OnLocalPlayerSpawn(OnLocalPlayerSpawn);
        }

        protected virtual void OnLocalPlayerSpawn(LocalPlayer player)
        {
            weapons = player.Shoot;
        }

        private void FixedUpdate()
        {
            if (weapons == null) return;

            if (weapons.AmmoCount < MinAmmo)
            {
                // A timer at zero means no refill is pending, so the next step starts one. With
                // MinAmmo 5, ammo 3 and Interval 1, ammo reaches 4 after about one second and 5
                // after about two, and then the refill stops.
                if (timeout > 0f)
                {
                    timeout -= Time.fixedDeltaTime;
                    if (timeout <= 0f)
                    {
                        weapons.SetAmmo(weapons.AmmoCount + 1);
                        if (weapons.AmmoCount < MinAmmo)
                        {
                            timeout = Interval;
                        }
                    }
                }
                else
                {
                    timeout = Interval;
                }
            }
            else if (timeout > 0f)
            {
                // Clearing the timer means a later drop below MinAmmo waits a full Interval again.
                timeout = 0f;
            }
        }
    }
}
