/*
 * Collects all SpawnPoint-tagged objects in Awake. When the local player spawns or Respawn is
 * called, it moves the player to one chosen at random. With none, it logs an error and leaves the
 * player where it is.
 */
using System;

using UnityEngine;

namespace Oblerio
{
	public class PlayerSpawnPositionManager : MonoBehaviour
	{
		GameObject[] points;

		protected virtual void Awake() {
			points = GameObject.FindGameObjectsWithTag("SpawnPoint");
			PlayerBodySpawn.OnLocalPlayerSpawn(OnLocalPlayerSpawn);
		}

		void OnLocalPlayerSpawn (LocalPlayer player) {
			Respawn(player.transform);
		}

		public virtual void Respawn(Transform player) {
			var spawn = GetSpawnPoint();
			if(spawn == null) {
				Debug.LogError("[PlayerSpawnPosition] no Spawn Point");
				return;
			}
			
			player.position = spawn.position;
			player.rotation = spawn.rotation;
		}

		protected virtual Transform GetSpawnPoint () {
			if(points.Length == 0) return null;

 			// The int overload excludes the maximum, so i runs from 0 to Length-1.
 			var i = UnityEngine.Random.Range(0, points.Length);
			var point = points[i];
			return point.transform;
		}
	}
}
