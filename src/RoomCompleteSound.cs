/*
 * Plays SoundName at this object's position each time the collect room among its parents raises
 * OnComplete.
 */
using UnityEngine;

namespace Oblerio {

	public class RoomCompleteSound : MonoBehaviour {

		#region  Setup

		public string SoundName;

		#endregion Setup

		private void Start() {
			var room = GetComponentInParent<CollectRoomBase>();
			room.OnComplete += OnComplete;
		}

		private void OnComplete(CollectRoomBase room) {
			SoundManager.Play(SoundName, transform.position);
		}

	}

}
