/*
 * Spawns the store only on mobile platforms other than GearVR. There it instantiates the base
 * Prefab at the origin and returns its StoreManager; otherwise it returns null.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace Oblerio {
	public class StoreManagerSpawner : StaticPrefabSpawner<StoreManager> {
		public GameObject OculusStorePrefab;
		protected override StoreManager Spawn() {
			if (Application.isMobilePlatform) {
				GameObject prefab = null;
				if (PlatformInfo.IsGearVR) {
					prefab = null;
				} else {
					prefab = Prefab;
				}
				if (prefab != null) {
					GameObject go = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
					return go.GetComponent<StoreManager>();
				}
			}
			return null;
		}
	}
}
