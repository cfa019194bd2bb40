/*
 * Keeps what the match server reports about multiplayer while the client is in any other scene.
 * Connection hands its message table to Listen. OnlinePlayersCount carries the number of players
 * in multiplayer (an int). ActiveRooms carries the rooms being played: a count, then for each
 * room its id (an int) and game mode (a byte). IsReady turns true
 * with the first room list, every message raises OnActiveRoomsUpdate, and a disconnect forgets
 * everything. JumpToMultiplayer joins the first active room of a mode GameModeInfo knows by loading
 * its mode's scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public static class MultiplayerMonitor
    {
        public static event Action OnActiveRoomsUpdate;

        public static int PlayersCount { get; private set; }
        public static bool IsReady { get; private set; }

        private static List<KeyValuePair<int, GameMode>> rooms = new List<KeyValuePair<int, GameMode>>();

        public static void Listen(Connection connection)
        {
            connection.MessageHandlers.Add(NetworkMessageType.OnlinePlayersCount, OnOnlinePlayersCount);
            connection.MessageHandlers.Add(NetworkMessageType.ActiveRooms, OnActiveRooms);
            connection.OnDisconnect += OnDisconnect;
        }

        private static void OnOnlinePlayersCount(NetworkReader reader, int channel_id, byte[] data)
        {
            PlayersCount = reader.ReadInt32();
            RaiseUpdate();
        }

        private static void OnActiveRooms(NetworkReader reader, int channel_id, byte[] data)
        {
            rooms.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int room_id = reader.ReadInt32();
                rooms.Add(new KeyValuePair<int, GameMode>(room_id, reader.ReadGameMode()));
            }
            IsReady = true;
            RaiseUpdate();
        }

        private static void OnDisconnect()
        {
            rooms.Clear();
            PlayersCount = 0;
            IsReady = false;
            RaiseUpdate();
        }

        private static void RaiseUpdate()
        {
            if (OnActiveRoomsUpdate != null)
            {
                OnActiveRoomsUpdate();
            }
        }

        /// <summary>
        /// source names the caller for analytics. With no active room of a known mode it only logs.
        /// </summary>
        public static void JumpToMultiplayer(string source)
        {
            int index = rooms.FindIndex(r => GameModeInfo.All.ContainsKey(r.Value));
            if (index < 0)
            {
                Debug.Log("[MultiplayerMonitor] no active room: " + source);
                return;
            }

            var room = rooms[index];
            AnalyticsApi.LogEvent(source, "multiplayer.jump", "room", room.Key.ToString(), "mode", room.Value.ToString());

            // PlayersManager sends this room id when it joins, so the server puts the player there.
            ClientManager.State.RoomID = room.Key;
            Game.ChangeScene(GameModeInfo.All[room.Value].Scene);
        }
    }
}
