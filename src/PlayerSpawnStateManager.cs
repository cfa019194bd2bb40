/*
 * Sets a local player's health and ammo to the configured counts. InitState also adds a weapon
 * slot for each StartWeapons entry, or a single None slot when the list is empty. ResetState
 * leaves the slots alone.
 */
using UnityEngine;

namespace Oblerio
{
	public class PlayerSpawnStateManager : MonoBehaviour
	{
		public int HealthCount = 10;
		public int AmmoCount;
		public WeaponType[] StartWeapons;

		public virtual void InitState (LocalPlayer player) {
			player.Health.Restore(HealthCount);
			player.Shoot.SetAmmo(AmmoCount);

			if(StartWeapons.Length == 0) {
				player.Shoot.AddSlot(WeaponType.None);
			} else {
				foreach(var w in StartWeapons) player.Shoot.AddSlot(w);
			}
		}

		public virtual void ResetState (LocalPlayer player) {
			player.Health.Restore(HealthCount);
			player.Shoot.SetAmmo(AmmoCount);
		}
	}	
}
