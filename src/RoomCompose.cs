/*
 * Builds a level at start from loaded pieces. A coroutine asks RoomLoader for "Room3" and then
 * four "PassLeft" pieces, one after another, and each callback stores its piece. Once all loads
 * have been awaited, SetupRoom puts the room at the origin and moves each passage onto the
 * matching PassList transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class RoomCompose : MonoBehaviour
    {
        public Transform NextRoomPos;

        private Room room;
        private Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        /// <summary>
        /// One slot per passage, filled in load order: slot i is snapped to the room's PassList[i].
        /// </summary>
        private Room[] passes = new Room[4];

        void Start()
        {
            StartCoroutine(LoadAndDuplicate());
        }

        System.Collections.IEnumerator LoadAndDuplicate()
        {
            // Each yield waits for that load to finish before the next one starts. SetupRoom
            // relies on room and every pass slot being set by the time the last yield returns.
            yield return RoomLoader.LoadRoomAsync("Room3", (loaded_room) =>
            {
                Debug.Log("RoomLoaded: " + loaded_room.gameObject.name);
                room = loaded_room;
            });
            yield return RoomLoader.LoadRoomAsync("PassLeft", (loaded_pass) =>
            {
                passes[0] = loaded_pass;
            });
            yield return RoomLoader.LoadRoomAsync("PassLeft", (loaded_pass) =>
            {
                passes[1] = loaded_pass;
            });
            yield return RoomLoader.LoadRoomAsync("PassLeft", (loaded_pass) =>
            {
                passes[2] = loaded_pass;
            });
            yield return RoomLoader.LoadRoomAsync("PassLeft", (loaded_pass) =>
            {
                passes[3] = loaded_pass;
            });
            SetupRoom(Vector3.zero);
        }

        private void SetupRoom(Vector3 pos)
        {
            room.transform.position = pos;
            // The loop runs over the room's PassList, so the room must list at most four entries.
            // Loaded passages beyond its length stay where they were loaded.
            for (int i = 0; i < room.PassList.Length; i++)
            {
                passes[i].transform.position = room.PassList[i].position;
                // Copying rotation as well as position makes each passage face outward along its
                // anchor.
                passes[i].transform.rotation = room.PassList[i].rotation;
            }
        }

        public void AddRoom(Room room)
        {
        }
    }
}
