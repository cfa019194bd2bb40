/*
 * Loads rooms by name. A room's scene is stood in by the Resources prefab of that name:
 * LoadRoomAsync makes a copy of it, and the Room in the copy reports itself from its Awake through
 * RoomLoaded, which hands it to the oldest waiting load's callback. The routine LoadRoomAsync
 * returns ends once its room has arrived, so a coroutine can yield on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public static class RoomLoader
    {
        private class Request
        {
            public Action<Room> Callback;
        }

        private static readonly List<Request> waiting = new List<Request>();

        public static void RoomLoaded(Room room)
        {
            // A room that no load waits for (one already in the scene) is left alone.
            if (waiting.Count == 0)
                return;
            Request request = waiting[0];
            waiting.RemoveAt(0);
            if (request.Callback != null)
                request.Callback(room);
        }

        public static IEnumerator LoadRoomAsync(string name, Action<Room> callback)
        {
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                Debug.LogError("RoomLoader: no room " + name);
                yield break;
            }
            Request request = new Request { Callback = callback };
            waiting.Add(request);
            GameObject.Instantiate(prefab);
            while (waiting.Contains(request))
                yield return null;
        }
    }
}
