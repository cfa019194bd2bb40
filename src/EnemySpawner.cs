/*
 * Places an enemy of EnemyType, taken from the pool, at this object's position and rotation.
 * Activate spawns it unless an earlier one was killed, Deactivate unhooks and releases it, and a
 * kill sets IsKilled and is passed on through OnEnemyDestroyed.
 */
using UnityEngine;

namespace Oblerio {
	public class EnemySpawner : MonoBehaviour {

		public event System.Action<EnemySpawner, Enemy> OnEnemyDestroyed;

		public EnemyType EnemyType;

		[HideInInspector]
		public Enemy SpawnedEnemy;

		[HideInInspector]
		public bool IsKilled;

		[HideInInspector]
		public bool IsActive = true;

		public void Activate() {
			IsActive = true;
			Activated();
		}

		public void Deactivate() {
			IsActive = false;
			Deactivated();
		}

		protected virtual void Activated() {
			if (!IsKilled) {
				Spawn();
			}
		}

		protected virtual void Deactivated() {
			if (SpawnedEnemy != null) {
				// The handler is removed before Release, so releasing is not counted as a kill and
				// IsKilled keeps its value; a later Activate then spawns again.
				SpawnedEnemy.Destroyed -= EnemyDestroyed;
				SpawnedEnemy.Release();
				SpawnedEnemy = null;
			}
		}

		public void Spawn() {
			SpawnedEnemy = (Enemy)PoolManager.Pool(EnemyType.ToString(), transform.position, transform.rotation);
			SpawnedEnemy.Destroyed += EnemyDestroyed;
		}

		/// <summary>
		/// IsKilled is never cleared in this class, so after a kill Activate no longer respawns.
		/// </summary>
		private void EnemyDestroyed(Enemy enemy) {
			IsKilled = true;
			SpawnedEnemy.Destroyed -= EnemyDestroyed;
			SpawnedEnemy = null;
			OnEnemyDestroyed?.Invoke(this, enemy);
		}

	}

}
