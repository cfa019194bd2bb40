/*
 * Sets up a room on Awake and then registers it with the scene's Roguelike1GameSession. It indexes
 * its child doors by direction and relays their exit events through the room's own OnExit with the
 * room attached. It also gathers its child enemy spawn points and each distinct enemy type they
 * list. Every door is opened during setup.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Oblerio {

	public class Roguelike1Room : MonoBehaviour {
		public Roguelike1RoomType RoomType;
		public Transform[] PickupPoints;
		public event Action<Roguelike1Room, Roguelike1Door> OnExit;
		/// <summary>
		/// Keyed by direction, so two child doors facing the same way make Dictionary.Add throw in
		/// InitDoors.
		/// </summary>
		public Dictionary<Roguelike1Door.DoorDirection, Roguelike1Door> Doors;
		[HideInInspector]
		public Roguelike1EnemySpawnPoint[] SpawnPoints;
		[HideInInspector]
		public List<EnemyType> EnemyTypes;

		void Awake () {
			InitDoors();
			InitSpawnPoints();
			// Doors and spawn points are filled before the room is handed to the session.
			FindObjectOfType<Roguelike1GameSession>().AddRoom(this);
		}

		void InitSpawnPoints () {
			SpawnPoints = GetComponentsInChildren<Roguelike1EnemySpawnPoint>();
			foreach (var point in SpawnPoints) {
				point.InitEnemyTypeList();
				foreach (var type in point.EnemyTypeList) {
					// EnemyTypes is not created in this class, so it relies on serialization
					// having made the list; the Contains check keeps each type only once across
					// all points.
					if (!EnemyTypes.Contains(type)) {
						EnemyTypes.Add(type);
					}
				}
			}
		}

		void InitDoors () {
			Doors = new Dictionary<Roguelike1Door.DoorDirection, Roguelike1Door>();
			var doors = GetComponentsInChildren<Roguelike1Door>();
			foreach (var door in doors) {
				Doors.Add(door.Direction, door);
				door.OnExit += Door_OnExit;
			}
			OpenDoors();
		}

		void Door_OnExit (Roguelike1Door door) {
			if (OnExit != null) OnExit(this, door);
		}

		public void CloseDoors () {
			foreach (var door in Doors.Values) {
				door.CloseDoor();
			}
		}

		public void OpenDoors () {
			foreach (var door in Doors.Values) {
				door.OpenDoor();
			}
		}

		/// <summary>
		/// Returns the door opposite the given direction; for example, Left gives the Right door.
		/// It throws KeyNotFoundException if the room has no such door, and returns null for any
		/// other enum value.
		/// </summary>
		public Roguelike1Door GetDoorFromOtherSide (Roguelike1Door.DoorDirection direction) {
			switch (direction) {
			case Roguelike1Door.DoorDirection.Front:
				return Doors[Roguelike1Door.DoorDirection.Back];
			case Roguelike1Door.DoorDirection.Back:
				return Doors[Roguelike1Door.DoorDirection.Front];
			case Roguelike1Door.DoorDirection.Left:
				return Doors[Roguelike1Door.DoorDirection.Right];
			case Roguelike1Door.DoorDirection.Right:
				return Doors[Roguelike1Door.DoorDirection.Left];
			}
			return null;
		}

	}

}
