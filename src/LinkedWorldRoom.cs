/*
 * Registers a room scene with the linked-world session. On Awake it finds the session, builds a
 * name-to-door map from its child doors, opens all of them and reports itself through RoomLoaded.
 * Exits from its doors are raised again as OnExit, paired with this room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class LinkedWorldRoom : MonoBehaviour
    {
        public Dictionary<string, LinkedWorldDoor> Doors;

        public event Action<LinkedWorldRoom, LinkedWorldDoor> OnExit;
        
        private void Awake()
        {
            LinkedWorldGameSession session = FindObjectOfType<LinkedWorldGameSession>();
            LinkedWorldGameSession1 session1 = FindObjectOfType<LinkedWorldGameSession1>();
            // A room scene loaded on its own has no session, so the LinkedWorld scene is loaded
            // instead and this room does not register.
            if (session == null && session1 == null)
            {
                SceneManager.LoadScene("LinkedWorld");
                return;
            }

            InitDoors();
            if (session != null)
                session.RoomLoaded(this);
            else
                session1.RoomLoaded(this);
        }

        private void InitDoors()
        {
            Doors = new Dictionary<string, LinkedWorldDoor>();
            LinkedWorldDoor[] doors = GetComponentsInChildren<LinkedWorldDoor>();
            foreach (LinkedWorldDoor door in doors)
            {
                // Dictionary.Add throws if two doors share a name.
                Doors.Add(door.Name, door);
                door.OnExit += Door_OnExit;
            }
            OpenDoors();
        }

        private void Door_OnExit(LinkedWorldDoor door)
        {
            if (OnExit != null)
            {
                OnExit(this, door);
            }
        }

        public void CloseDoors()
        {
            foreach (LinkedWorldDoor door in Doors.Values)
            {
                door.CloseDoor();
            }
        }

        public void OpenDoors()
        {
            foreach (LinkedWorldDoor door in Doors.Values)
            {
                door.OpenDoor();
            }
        }
    }
}
