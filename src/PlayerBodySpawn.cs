/*
 * Spawn point for the local player's body. Spawn finds the scene's spawner and loads the
 * LocalPlayer prefab from Resources once into a static cache. It creates the body at the spawner's
 * pose only if none was spawned yet and returns the spawned player, or null when there is no
 * spawner. With AutoSpawn set, this happens in Awake.
 */
using System;
using UnityEngine;

namespace Oblerio
{
	public class PlayerBodySpawn : PrefabSpawner<LocalPlayer>
	{
		public static GameObject Prefab;
		public bool AutoSpawn = true;

		private void Awake () {
			if(AutoSpawn) Spawn();
		}

		public static LocalPlayer Spawn () {
			var spawn = GameObject.FindObjectOfType<PlayerBodySpawn>();
			if(spawn == null) return null;

			if(PlayerBodySpawn.Prefab == null) {
				PlayerBodySpawn.Prefab = Resources.Load<GameObject>("LocalPlayer");
			}
			
			if(spawn.spawned_object == null) {
				var body = Instantiate(PlayerBodySpawn.Prefab, spawn.transform.position, spawn.transform.rotation);
				spawn.Spawned(body.GetComponent<LocalPlayer>());
			}

			return spawn.spawned_object;
		}

		public static void OnLocalPlayerSpawn (Action<LocalPlayer> callback) {
			// Without a spawner in the scene the callback is dropped.
			var spawn = GameObject.FindObjectOfType<PlayerBodySpawn>();
			if(spawn != null) {
				spawn.OnSpawn(callback);
			}
		}
	}
}
