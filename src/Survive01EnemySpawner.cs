/*
 * Serves as the base for survival spawners. At Start it finds the session and the Player-tagged
 * object. It spawns pooled enemies at random session spawn points and tracks them. When a tracked
 * enemy is destroyed, it drops a point at the enemy's position plus its DropPos. Disabling the
 * spawner unhooks and releases every enemy it still tracks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Oblerio {

	public class Survive01EnemySpawner : MonoBehaviour {

		protected Transform player;
		protected SurviveGameSession session;
		protected List<Enemy> spawned_enemies = new List<Enemy>();
		
		// Use this for initialization
		protected virtual void Start () {
			session = FindObjectOfType<SurviveGameSession>();
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}

		protected void spawn_pack (string prefab_name, int count) {
			for (int i = 0; i < count; i++) {
				spawn_one(prefab_name);
			}
		}

		protected void spawn_one (string prefab_name) {
			Transform point;
			float distance;
			// Redraws while the pick is under 30 units from the player and some point is at least
			// 30 away; if no point is that far, the first pick is kept. With an empty point array,
			// Random.Range returns 0 and the indexing throws.
			do {
				point = session.EnemySpawnPoints[UnityEngine.Random.Range(0, session.EnemySpawnPoints.Length)];
				distance = Vector3.Distance(player.position, point.position);
			} while (distance < 30f && session.EnemySpawnPoints.Any(p => Vector3.Distance(player.position, p.position) >= 30f));
			var enemy = (Enemy)PoolManager.Pool(prefab_name, point.position, Quaternion.identity);
			enemy.Destroyed += OnDestroyed;
			spawned_enemies.Add(enemy);
		}
		
		protected virtual void OnDestroyed (Enemy enemy) {
			// Unsubscribing first stops any later Destroyed event from that enemy from reaching
			// this spawner again.
			enemy.Destroyed -= OnDestroyed;
			session.DropPoint(enemy.transform.position + enemy.DropPos);
			if (spawned_enemies.Contains(enemy)) {
				spawned_enemies.Remove(enemy);
			}
		}

		void OnDisable () {
			foreach (var enemy in spawned_enemies) {
				enemy.Destroyed -= OnDestroyed;
				enemy.Release();
			}
		}

	}

}
