/*
 * Keeps up to ActiveCountLimit enemies of one prefab alive and refills after a delay that grows
 * with the limit: one second below 3, four seconds below 6, otherwise eight. Each kill raises the
 * limit by IncreaseRate divided by the current limit. It then restarts the refill coroutine unless
 * one is already pending.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio {

	public class Survive01BaseEnemySpawner : Survive01EnemySpawner {

		Coroutine spawn_coroutine;
		WaitForSeconds wait1, wait2, wait3;
		public string PrefabName;
		public float ActiveCountLimit = 1;
		public float IncreaseRate = 0.5f;
		int active_count;

		protected override void Start () {
			base.Start();
			wait1 = new WaitForSeconds(1f);
			wait2 = new WaitForSeconds(4f);
			wait3 = new WaitForSeconds(8f);
			spawn_coroutine = StartCoroutine(spawn());
		}
		
		IEnumerator spawn () {
			if (ActiveCountLimit < 3) {
				yield return wait1;
			}
			else if (ActiveCountLimit < 6) {
				yield return wait2;
			}
			else {
				yield return wait3;
			}
			while (active_count < (int)ActiveCountLimit) {
				active_count++;
				spawn_one(PrefabName);
			}
			spawn_coroutine = null;
		}

		protected override void OnDestroyed (Enemy enemy) {
			base.OnDestroyed(enemy);
			active_count--;
			// Example: limit 1 with rate 0.5 becomes 1.5, then about 1.83, then about 2.11.
			// Because of the integer cast, a second enemy appears only after the third kill.
			ActiveCountLimit += IncreaseRate / ActiveCountLimit;
			if (enabled && gameObject.activeInHierarchy && spawn_coroutine == null) {
				spawn_coroutine = StartCoroutine(spawn());
			}
		}

	}

}
