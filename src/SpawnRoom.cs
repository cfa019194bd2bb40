/*
 * Loads a room by Name asynchronously on Start. When RoomLoader calls back, it moves the loaded
 * room to this object's position and rotation. Subclasses set Name in Awake, which runs before
 * Start.
 */
using UnityEngine;

namespace Oblerio {

	public class SpawnRoom : MonoBehaviour {
		public Mesh RoomMesh;
		[HideInInspector]
		public string Name;
		
		protected virtual void Awake () {
		}

		void Start () {
			StartCoroutine(RoomLoader.LoadRoomAsync(Name, RoomLoaded));
		}

		public virtual void RoomLoaded (Room room) {
			room.transform.position = transform.position;
			room.transform.rotation = transform.rotation;
		}
	}

}
