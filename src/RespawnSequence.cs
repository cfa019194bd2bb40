/*
 * Runs a timed respawn for a local player. It hides the body, waits, moves the player to a spawn
 * position and resets its state, then waits half a second. After that it pushes nearby rigidbodies
 * away, shows the body and refreshes sections. Only one sequence runs at a time: Exec restarts it,
 * Stop cancels it, and IsRuning is true while one is in progress.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class RespawnSequence : MonoBehaviour
	{
		[HideInInspector]
		public bool IsRuning { get { return coroutine != null; } }

		public float RespawnTimeout = 3;
		public int RestoreHealth = 10;

		protected GameSession session;
		protected Coroutine coroutine;

		void Start()
		{
			// The GameSession must be on the same GameObject.
			session = GetComponent<GameSession>();
		}

		public void Stop()
		{
			if (coroutine != null)
			{
				// A stopped sequence leaves the body hidden if it was cut off midway.
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}

		public void Exec(LocalPlayer player, float timeout = 0)
		{
			if (coroutine != null)
				StopCoroutine(coroutine);

			coroutine = StartCoroutine(exec(player, timeout));
		}

		protected virtual IEnumerator exec(LocalPlayer player, float timeout)
		{
			player.HideBody();

			// A positive timeout overrides RespawnTimeout for this run only.
			if (timeout > 0)
				yield return new WaitForSeconds(timeout);
			else
				yield return new WaitForSeconds(RespawnTimeout);

			session.SpawnManager.Respawn(player.transform);
			session.StateManager.ResetState(player);

			yield return new WaitForSeconds(0.5f);

			// Affects bodies within 8 units of the player's EnemyTarget.
			Collider[] colliders = Physics.OverlapSphere(player.EnemyTarget.position, 8);
			foreach (Collider col in colliders)
			{
				Rigidbody rb = col.GetComponent<Rigidbody>();
				if (rb != null)
				{
					Vector3 dir = col.transform.position - player.EnemyTarget.position;
					// The impulse falls off linearly to zero at 8 units: a body 3 units away gets
					// (8 − 3) × 10 = 50.
					rb.AddForce(dir.normalized * ((8 - dir.magnitude) * 10), ForceMode.Impulse);
				}
			}

			player.ShowBody();
			// Cleared before Section.Refresh so IsRuning reads false during the refresh.
			coroutine = null;

			Section.Refresh();
		}
	}
}
