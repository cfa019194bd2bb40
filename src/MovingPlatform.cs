/*
 * Moves a Rigidbody back and forth between StartPoint and EndPoint at MoveSpeed units per second.
 * Each enable puts it back at StartPoint, and after an optional StartDelay FixedUpdate steps it
 * toward the current destination and swaps ends on arrival.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio {

	public class MovingPlatform : MonoBehaviour {

		public float MoveSpeed = 1f;

		public float StartDelay;

		public float HoldTime = 1f;

		public Vector3 StartPoint;

		public Vector3 EndPoint;

		private Vector3 destination;

		private Vector3 direction;

		private WaitForSeconds wait;

		private Rigidbody rb;

		private bool moving;

		private void OnEnable() {
			StartCoroutine(StartMove());
		}

		private IEnumerator StartMove() {
			// The points go from parent-local to world space only on the first enable; converting
			// again on a later enable would transform them twice.
			if (wait == null) {
				wait = new WaitForSeconds(HoldTime);
				rb = GetComponent<Rigidbody>();
				if (transform.parent != null) {
					StartPoint = transform.parent.TransformPoint(StartPoint);
					EndPoint = transform.parent.TransformPoint(EndPoint);
				}
			}
			transform.position = StartPoint;
			SetDestination(EndPoint);
			if (StartDelay > 0) {
				yield return new WaitForSeconds(StartDelay);
			}
			moving = true;
		}

		private void SetDestination(Vector3 pos) {
			destination = pos;
			direction = (destination - transform.position).normalized;
		}

		private void FixedUpdate() {
			if (!moving) {
				return;
			}

			var move = MoveSpeed * Time.fixedDeltaTime;

			rb.MovePosition(transform.position + direction * move);
			// Swaps once within one step of the end: speed 1 with a 0.02 s fixed step gives a 0.02
			// threshold, and comparing against StartPoint picks the other end.
			if (Vector3.Distance(transform.position, destination) < move) {
				SetDestination(destination == StartPoint ? EndPoint : StartPoint);
			}
		}

	}

}
