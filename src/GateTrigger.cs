/*
 * Slides two gate halves apart while the player is inside the trigger and back together once they
 * leave. Entering stops the closing coroutine and starts the opening one, and leaving does the
 * reverse. curDistance is shared by both coroutines, so a reversal continues from the current
 * opening rather than from either end.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class GateTrigger : MonoBehaviour
	{
		public Transform LeftGate;
		public Transform RightGate;

		public float Speed;
		
		public float Distance;
		public float curDistance;

		void OnTriggerEnter(Collider other)
		{
			Debug.Log("OnTriggerEnter " + other.tag);

			if (!other.CompareTag("Player"))
				return;
			
			// The coroutines are started by name so they can also be stopped by name.
			StopCoroutine("close");
			StartCoroutine("open");
		}

		void OnTriggerExit(Collider other)
		{
			Debug.Log("OnTriggerExit " + other.tag);

			if (!other.CompareTag("Player"))
				return;
			
			StopCoroutine("open");
			StartCoroutine("close");
		}

		IEnumerator open()
		{
			while (curDistance < Distance)
			{
				curDistance += Speed * GameTime.Delta;

				// The left gate moves along +x and the right gate along -x in their parents' local
				// space, by the same step that is added to curDistance.
				LeftGate.localPosition += new Vector3(Speed * GameTime.Delta, 0, 0);
				RightGate.localPosition += new Vector3(-Speed * GameTime.Delta, 0, 0);
				
				yield return null;
			}
		}

		IEnumerator close()
		{
			while (curDistance > 0)
			{
				curDistance -= Speed * GameTime.Delta;

				LeftGate.localPosition += new Vector3(-Speed * GameTime.Delta, 0, 0);
				RightGate.localPosition += new Vector3(Speed * GameTime.Delta, 0, 0);

				yield return null;
			}
		}
	}
}
