/*
 * Runs a closed-room fight. The doors start deactivated, which means open. The first object to
 * enter the trigger activates them, spawns one pooled KamikazeBuzzer per spawn point and tracks
 * those enemies. When the last tracked enemy reports its destruction, the doors are deactivated
 * again after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Oblerio {

	public class RoguelikeChallenge : MonoBehaviour {

		public TriggerProxy EnterTrigger;
		public Transform[] Doors;
		public Transform[] EnemySpawnPoints;
		List<Enemy> enemies = new List<Enemy>();

		void Start () {
			EnterTrigger.OnEnter += OnEnter;
			StartCoroutine(OpenDoors(true, 0f));
		}

		void OnEnter (TriggerProxy trigger, GameObject obj) {
			Debug.Log("TriggerProxy.OnEnter: " + obj.name);
			EnterTrigger.enabled = false;
			StartCoroutine(OpenDoors(false, 0f));
			SpawnEnemies();
		}

		IEnumerator OpenDoors (bool open, float delay) {
			if (delay > 0f) yield return new WaitForSeconds(delay);
			// A door object is active when closed, so open true deactivates each one.
			foreach (var door in Doors) {
				door.gameObject.SetActive(!open);
			}
		}

		void SpawnEnemies () {
			foreach (var point in EnemySpawnPoints) {
				var enemy = (Enemy)PoolManager.Pool("KamikazeBuzzer", point.position, point.rotation);
				enemy.Destroyed += EnemyDestroyed;
				enemies.Add(enemy);
			}
		}

		void EnemyDestroyed (Enemy enemy) {
			if (enemies.Contains(enemy)) {
				enemies.Remove(enemy);
			}
			// With no spawn points, the list stays empty and no destroy event ever arrives, so the
			// doors stay active.
			if (enemies.Count == 0) {
				Complete();
			}
		}

		void Complete () {
			StartCoroutine(OpenDoors(true, 1.5f));
		}
		
	}

}
