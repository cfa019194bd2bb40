/*
 * Drops the shields once every linked core is destroyed. Start counts the non-null cores and hooks
 * their Destroyed events, and each destroyed core unhooks itself and lowers the count. At zero,
 * the shields flicker, then turn off.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio {

	public class EnergyLink : MonoBehaviour {

		public EnergyCore[] EnergyCores;

		public GameObject[] EnergyShields;

		/// <summary>
		/// Only non-null cores are counted; with none, CoreDestroyed never runs and the shields
		/// stay up.
		/// </summary>
		private int core_to_destroy_count;

		private void Start() {
			foreach (var core in EnergyCores) {
				if (core != null) {
					core_to_destroy_count++;
					core.Destroyed += CoreDestroyed;
				}
			}
		}

		private void CoreDestroyed(EnergyCore core) {
			core.Destroyed -= CoreDestroyed;
			core_to_destroy_count--;
			if (core_to_destroy_count == 0) {
				StartCoroutine(DestroyCoroutine());
			}
		}

		private IEnumerator DestroyCoroutine() {
			// Three off/on cycles of 0.1 s each take 0.6 s before the final switch-off.
			for (int i = 0; i < 3; i++) {
				ActivateShields(false);
				yield return new WaitForSeconds(0.1f);
				ActivateShields(true);
				yield return new WaitForSeconds(0.1f);
			}
			ActivateShields(false);
		}

		private void ActivateShields(bool is_active) {
			foreach (var shield in EnergyShields) {
				if (shield != null) {
					shield.gameObject.SetActive(is_active);
				}
			}
		}

	}

}
