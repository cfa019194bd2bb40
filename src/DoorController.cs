/*
 * Raises a door when the parent collect room completes, and lowers it back to its starting height
 * when the player enters this trigger.
 */
using UnityEngine;
using System.Collections;


namespace Oblerio
{
	public class DoorController : MonoBehaviour
	{
		public Transform DoorObject;

		public float OpenLevel = 4f;
		public float OpenSpeed = 1f;

		private float close_level;
		private float open_level;

		// use this on init
		void Start()
		{
			CollectRoomBase room = GetComponentInParent<CollectRoomBase>();
			room.OnComplete += OnComplete;
		}

		// ------------------------------------------------------------------------
		// OnComplete
		// ------------------------------------------------------------------------
		void OnComplete(CollectRoomBase room)
		{
			// The closed height is taken at completion time, so from y 0 with OpenLevel 4 the door
			// opens to 4 and returns to 0.
			close_level = DoorObject.transform.position.y;
			open_level = close_level + OpenLevel;
			StartCoroutine(open(open_level, 1f));
		}

		// ------------------------------------------------------------------------
		// open
		// ------------------------------------------------------------------------
		IEnumerator open(float level, float direction)
		{
			float from = DoorObject.transform.position.y;
			float to = level;
			// Direction picks the stop test: moving up ends once y reaches the target, moving down
			// once y falls to it, and the last step may pass the target slightly.
			while (direction > 0 ? DoorObject.transform.position.y < to : DoorObject.transform.position.y > to)
			{
				Vector3 pos = DoorObject.transform.position;
				pos.y += GameTime.Delta * OpenSpeed * direction;
				DoorObject.transform.position = pos;
				yield return null;
			}
		}

		// ------------------------------------------------------------------------
		// OnTriggerEnter
		// ------------------------------------------------------------------------
		void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player") == false) return;

			// Stops any unfinished opening so that two coroutines don't move the door in opposite
			// directions.
			StopAllCoroutines();
			StartCoroutine(open(close_level, -1f));
		}
	} // class DoorController
} // namespace Oblerio
