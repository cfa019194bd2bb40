// Stand-in for the game's match server (the client's side is in src/): a plain server speaking the project's
// NetworkMessageType protocol over the engine stand-in's NetworkTransport on 127.0.0.1. It answers ClientInfo
// with a client id, keeps rooms per game mode, tells the room who spawns and leaves, decides what the client
// waits for (match results, pickups, flags, the coop lobby's start), relays every other room message to the
// room's other clients, reports players and rooms, and announces itself by broadcast to
// 127.0.0.1:NetworkConfig.ClientPort. Messages are [type byte][body]; room messages start with the sender
// object's uid. Handlers holds the server's own answers by type; a type not there is relayed as it came.
// Command takes the tournament operator's lines (the match start, added time and stop, the room list).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class GameServer
    {
        public delegate void Handler(Client client, NetworkReader reader, int channel, byte[] data);

        public class Client
        {
            public int Connection, ID = -1, SessionUID, UID, TeamID, Score, Button = -1;
            public Room Room;
            public Client HitBy;
            public bool Spawned, Grounded = true;
            public Vector3 Position;
            public float Angle;
            public string Name { get { return "Player" + ID; } }
        }

        public class Room
        {
            public int ID;
            public GameMode Mode;
            public List<Client> Clients = new List<Client>();
            // Spawner uid -> its item's uid; team -> delivered flags; base uid -> its flag's carrier (null: dropped).
            public Dictionary<int, int> Items = new Dictionary<int, int>(), Scores = new Dictionary<int, int>();
            public Dictionary<int, Client> Flags = new Dictionary<int, Client>();
        }

        // Client ids start above the RoomObjectID values, since both are uids of the room's objects.
        public const int FirstClientID = 100, MaxRoomPlayers = 10;
        public int Host = -1, Reliable;
        public readonly Dictionary<int, Client> Clients = new Dictionary<int, Client>();
        public readonly List<Room> Rooms = new List<Room>();
        public readonly Dictionary<NetworkMessageType, Handler> Handlers = new Dictionary<NetworkMessageType, Handler>();
        // The room objects that spawn pickups (the client's Ammo1-3 and Point1 objects). A match is won at WinScore
        // kills (DeathMatch1) or delivered flags; pickups come back and matches start again Delay ms later.
        public static readonly int[] Spawners = { (int)RoomObjectID.Ammo1, (int)RoomObjectID.Ammo2, (int)RoomObjectID.Ammo3, (int)RoomObjectID.Point1 };
        public int WinScore = 3, Delay = 5000;
        int next_client = FirstClientID, next_room = 1, next_item = 10000;
        readonly List<KeyValuePair<long, Action>> timers = new List<KeyValuePair<long, Action>>();
        long next_broadcast;
        readonly byte[] buffer = new byte[65536];

        public bool Start(int port)
        {
            NetworkTransport.Init();
            var config = new ConnectionConfig();
            Reliable = config.AddChannel(QosType.Reliable);
            config.AddChannel(QosType.Unreliable);
            Host = NetworkTransport.AddHost(new HostTopology(config, 100), port, "127.0.0.1");
            Handlers[NetworkMessageType.ClientInfo] = OnClientInfo;
            Handlers[NetworkMessageType.JoinRoom] = OnJoinRoom;
            Handlers[NetworkMessageType.LeaveRoom] = (c, r, ch, d) => { Leave(c); Publish(); };
            Handlers[NetworkMessageType.PlayerSpawn] = OnPlayerSpawn;
            Handlers[NetworkMessageType.PlayerPosition] = (c, r, ch, d) => Track(c, r, d, ch, () => { c.Position = r.ReadVector3(); c.Angle = r.ReadSingle(); });
            Handlers[NetworkMessageType.PlayerGrounded] = (c, r, ch, d) => Track(c, r, d, ch, () => c.Grounded = r.ReadBoolean());
            Handlers[NetworkMessageType.PlayerRespawn] = (c, r, ch, d) => Track(c, r, d, ch, () => c.Position = r.ReadVector3());
            Handlers[NetworkMessageType.ApplyHit] = OnApplyHit;
            Handlers[NetworkMessageType.PlayerDead] = OnPlayerDead;
            Handlers[NetworkMessageType.PickupRequest] = OnPickupRequest;
            Handlers[NetworkMessageType.FlagDelivered] = OnFlagDelivered;
            Handlers[NetworkMessageType.CoopSyncButton] = OnCoopSyncButton;
            Handlers[NetworkMessageType.SceneLoaded] = (c, r, ch, d) => Debug.Log("SceneLoaded: " + c.ID + " " + r.ReadString());
            Handlers[NetworkMessageType.DeviceHealth] = (c, r, ch, d) => { r.ReadInt32(); Debug.Log("DeviceHealth: " + c.ID + " '" + r.ReadString() + "' " + r.ReadSingle()); };
            Debug.Log("GameServer: " + (Host < 0 ? "cannot listen on " : "listening on 127.0.0.1:") + port);
            return Host >= 0;
        }

        public void Update()
        {
            if (Environment.TickCount64 >= next_broadcast)
            {
                // Connection listens with key BroadcastKey and version 1, ServerConnection with key 1 and version BroadcastKey.
                next_broadcast = Environment.TickCount64 + 1000;
                NetworkTransport.StartBroadcastDiscovery(Host, NetworkConfig.ClientPort, NetworkConfig.BroadcastKey, 1, 1, null, 0, 1000, out byte error);
                NetworkTransport.StartBroadcastDiscovery(Host, NetworkConfig.ClientPort, 1, NetworkConfig.BroadcastKey, NetworkConfig.BroadcastKey, null, 0, 1000, out error);
            }
            foreach (var timer in timers.FindAll(t => t.Key <= Environment.TickCount64))
            {
                timers.Remove(timer);
                timer.Value();
            }
            NetworkEventType type;
            while ((type = NetworkTransport.ReceiveFromHost(Host, out int conn, out int channel, buffer, buffer.Length, out int size, out byte e)) != NetworkEventType.Nothing)
            {
                if (type == NetworkEventType.ConnectEvent)
                {
                    Clients[conn] = new Client { Connection = conn };
                }
                else if (type == NetworkEventType.DisconnectEvent && Clients.TryGetValue(conn, out Client gone))
                {
                    Debug.Log("Disconnect: " + gone.ID);
                    Clients.Remove(conn);
                    Leave(gone);
                    Publish();
                }
                else if (type == NetworkEventType.DataEvent && Clients.TryGetValue(conn, out Client client))
                {
                    byte[] data = buffer.AsSpan(0, size).ToArray();
                    var reader = new NetworkReader(data);
                    var message = reader.ReadMessageType();
                    if (Handlers.TryGetValue(message, out Handler handler))
                        handler(client, reader, channel, data);
                    else
                        Relay(client, channel, data);
                }
            }
        }

        public void Send(Client client, int channel, byte[] data)
        {
            NetworkTransport.Send(Host, client.Connection, channel, data, data.Length, out byte error);
        }

        // To the other clients of the sender's room.
        public void Relay(Client from, int channel, byte[] data)
        {
            if (from.Room != null)
                foreach (var other in from.Room.Clients)
                    if (other != from)
                        Send(other, channel, data);
        }

        void Track(Client c, NetworkReader r, byte[] data, int channel, Action read)
        {
            if (r.ReadInt32() == c.UID)
                read();
            Relay(c, channel, data);
        }

        // version, device model, the id it had (-1 the first time), server id, scene -> the id it keeps.
        void OnClientInfo(Client c, NetworkReader r, int channel, byte[] data)
        {
            string version = r.ReadString(), device = r.ReadString();
            int wanted = r.ReadInt32();
            bool taken = false;
            foreach (var other in Clients.Values)
                taken |= other != c && other.ID == wanted;
            c.ID = wanted >= FirstClientID && !taken ? wanted : next_client++;
            next_client = Math.Max(next_client, c.ID + 1);
            Debug.Log("ClientInfo: " + c.ID + " " + version + " " + device);
            var w = WritersPool.Get(NetworkMessageType.ClientInfo);
            w.Write(c.ID);
            Send(c, Reliable, w.Release());
            Publish();
        }

        // [uid][mode][room id, -1 for any][team] -> [uid][room id][team], then the room's spawned players.
        void OnJoinRoom(Client c, NetworkReader r, int channel, byte[] data)
        {
            Leave(c);
            c.SessionUID = r.ReadInt32();
            var mode = r.ReadGameMode();
            int room_id = r.ReadInt32();
            c.TeamID = r.ReadInt32();
            var room = Rooms.Find(x => x.ID == room_id && x.Mode == mode && x.Clients.Count < MaxRoomPlayers)
                ?? Rooms.Find(x => x.Mode == mode && x.Clients.Count < MaxRoomPlayers);
            if (room == null)
            {
                Rooms.Add(room = new Room { ID = next_room++, Mode = mode });
                foreach (int spawner in Spawners)
                    room.Items[spawner] = next_item++;
            }
            room.Clients.Add(c);
            c.Room = room;
            Debug.Log("JoinRoom: " + c.ID + " -> " + room.ID + " " + mode);
            var w = WritersPool.Get(NetworkMessageType.JoinRoom);
            w.Write(c.SessionUID);
            w.Write(room.ID);
            w.Write(c.TeamID);
            Send(c, Reliable, w.Release());
            foreach (var other in room.Clients)
                if (other.Spawned)
                    Send(c, Reliable, SpawnMessage(other, c));
            foreach (var item in room.Items)
                Send(c, Reliable, ItemMessage(item.Key, item.Value));
            Publish();
        }

        // [uid][player uid][position][team] -> the others read [uid][id][name][player uid][position][angle][grounded][team].
        void OnPlayerSpawn(Client c, NetworkReader r, int channel, byte[] data)
        {
            r.ReadInt32();
            c.UID = r.ReadInt32();
            c.Position = r.ReadVector3();
            c.TeamID = r.ReadInt32();
            c.Spawned = true;
            if (c.Room != null)
                foreach (var other in c.Room.Clients)
                    if (other != c)
                        Send(other, Reliable, SpawnMessage(c, other));
        }

        byte[] SpawnMessage(Client c, Client to)
        {
            var w = WritersPool.Get(NetworkMessageType.PlayerSpawn);
            w.Write(to.SessionUID);
            w.Write(c.ID);
            w.Write(c.Name);
            w.Write(c.UID);
            w.Write(c.Position);
            w.Write(c.Angle);
            w.Write(c.Grounded);
            w.Write(c.TeamID);
            return w.Release();
        }

        public void Leave(Client c)
        {
            var room = c.Room;
            if (room == null)
                return;
            room.Clients.Remove(c);
            c.Room = null;
            c.Spawned = false;
            foreach (var other in room.Clients)
            {
                var w = WritersPool.Get(NetworkMessageType.DisconnectRemote);
                w.Write(other.SessionUID);
                w.Write(c.ID);
                Send(other, Reliable, w.Release());
            }
            if (room.Clients.Count == 0)
                Rooms.Remove(room);
        }

        public void After(int ms, Action action)
        {
            timers.Add(new KeyValuePair<long, Action>(Environment.TickCount64 + ms, action));
        }

        public void SendRoom(Room room, byte[] data)
        {
            foreach (var c in room.Clients)
                Send(c, Reliable, data);
        }

        static NetworkWriter Writer(NetworkMessageType type, int uid)
        {
            var w = WritersPool.Get(type);
            w.Write(uid);
            return w;
        }

        byte[] ItemMessage(int spawner, int item)
        {
            var w = Writer(NetworkMessageType.SpawnObject, spawner);
            w.Write(item);
            w.Write(Vector3.zero);
            w.Write(Vector3.zero);
            return w.Release();
        }

        // [target uid]...: the target's last hitter is credited if it dies.
        void OnApplyHit(Client c, NetworkReader r, int channel, byte[] data)
        {
            int uid = r.ReadInt32();
            var target = c.Room?.Clients.Find(x => x.UID == uid);
            if (target != null)
                target.HitBy = c;
            Relay(c, channel, data);
        }

        // [uid][player id][position]: the flags it carries drop there; in a deathmatch its last hitter scores a kill.
        void OnPlayerDead(Client c, NetworkReader r, int channel, byte[] data)
        {
            Relay(c, channel, data);
            var room = c.Room;
            if (room == null)
                return;
            r.ReadInt32();
            r.ReadInt32();
            var pos = r.ReadVector3();
            foreach (var flag in room.Flags.Where(f => f.Value == c).ToList())
            {
                room.Flags[flag.Key] = null;
                var w = Writer(NetworkMessageType.FlagDroped, flag.Key);
                w.Write(flag.Key - (int)RoomObjectID.Base1 + (int)RoomObjectID.Flag1);
                w.Write(pos);
                SendRoom(room, w.Release());
            }
            var killer = c.HitBy;
            c.HitBy = null;
            if (room.Mode == GameMode.DeathMatch1 && killer != null && killer != c && killer.Room == room && ++killer.Score == WinScore)
            {
                var w = Writer(NetworkMessageType.GameSessionResult, (int)RoomObjectID.GameSession);
                w.Write(killer.ID);
                w.Write(killer.Name);
                Result(room, w);
            }
        }

        void Result(Room room, NetworkWriter result)
        {
            Debug.Log("GameSessionResult: room " + room.ID);
            SendRoom(room, result.Release());
            room.Flags.Clear();
            After(Delay, () =>
            {
                room.Scores.Clear();
                foreach (var c in room.Clients)
                {
                    c.Score = 0;
                    if (c.Spawned)
                        Send(c, Reliable, Writer(NetworkMessageType.GameSessionStart, (int)RoomObjectID.GameSession).Release());
                }
            });
        }

        // [spawner uid][item uid] -> PickupCommit [uid][item][player id][team] to the first, PickupReject [uid][item]
        // to the others. [base uid][flag uid]: an enemy takes the flag (the others get PickupReject [uid][carrier id]),
        // its own team returns it when dropped.
        void OnPickupRequest(Client c, NetworkReader r, int channel, byte[] data)
        {
            var room = c.Room;
            int uid = r.ReadInt32(), item = r.ReadInt32();
            if (room == null)
                return;
            bool flag = uid >= (int)RoomObjectID.Base1 && uid <= (int)RoomObjectID.Base4;
            room.Flags.TryGetValue(uid, out Client carrier);
            if (flag && c.TeamID == uid - (int)RoomObjectID.Base1 + (int)RoomObjectID.Team1)
            {
                if (carrier == null && room.Flags.Remove(uid))
                {
                    var w = Writer(NetworkMessageType.FlagReturned, uid);
                    w.Write(item);
                    SendRoom(room, w.Release());
                }
                return;
            }
            var reject = Writer(NetworkMessageType.PickupReject, uid);
            if (flag ? carrier != null : !room.Items.TryGetValue(uid, out int i) || i != item)
            {
                reject.Write(flag ? carrier.ID : item);
                Send(c, Reliable, reject.Release());
                return;
            }
            Debug.Log("PickupCommit: " + c.ID + " " + uid + " " + item);
            var commit = Writer(NetworkMessageType.PickupCommit, uid);
            commit.Write(item);
            commit.Write(c.ID);
            commit.Write(c.TeamID);
            Send(c, Reliable, commit.Release());
            reject.Write(flag ? c.ID : item);
            Relay(c, Reliable, reject.Release());
            if (flag)
                room.Flags[uid] = c;
            else
            {
                room.Items.Remove(uid);
                After(Delay, () =>
                {
                    room.Items[uid] = next_item;
                    SendRoom(room, ItemMessage(uid, next_item++));
                });
            }
        }

        // [own base uid][enemy flag uid] from its carrier: told to the others, the team scores.
        void OnFlagDelivered(Client c, NetworkReader r, int channel, byte[] data)
        {
            var room = c.Room;
            r.ReadInt32();
            int base_uid = r.ReadInt32() - (int)RoomObjectID.Flag1 + (int)RoomObjectID.Base1;
            if (room == null || !room.Flags.TryGetValue(base_uid, out Client carrier) || carrier != c)
                return;
            room.Flags.Remove(base_uid);
            Relay(c, channel, data);
            room.Scores.TryGetValue(c.TeamID, out int score);
            room.Scores[c.TeamID] = ++score;
            var w = Writer(NetworkMessageType.ScoresUpdate, (int)RoomObjectID.GameSession);
            w.Write(c.TeamID);
            w.Write(score);
            SendRoom(room, w.Release());
            if (score == WinScore)
            {
                var result = Writer(NetworkMessageType.GameSessionResult, (int)RoomObjectID.GameSession);
                result.Write(c.TeamID);
                result.Write(score);
                Result(room, result);
            }
        }

        // [uid][button index, -1 off]: once every player of a coop lobby stands on a button, the room goes to the game.
        void OnCoopSyncButton(Client c, NetworkReader r, int channel, byte[] data)
        {
            var room = c.Room;
            r.ReadInt32();
            c.Button = r.ReadInt32();
            if (room == null || room.Mode != GameMode.CoopLobby1 || room.Clients.Exists(x => x.Button < 0))
                return;
            room.Mode = GameMode.CoopGame1;
            var w = Writer(NetworkMessageType.ChangeRoomScene, (int)RoomObjectID.GameSession);
            w.Write(GameMode.CoopGame1);
            SendRoom(room, w.Release());
        }

        // OnlinePlayersCount: the players in rooms. ActiveRooms: the count, then each room's id and mode.
        public void Publish()
        {
            int players = 0;
            var rooms = WritersPool.Get(NetworkMessageType.ActiveRooms);
            rooms.Write(Rooms.Count);
            foreach (var room in Rooms)
            {
                players += room.Clients.Count;
                rooms.Write(room.ID);
                rooms.Write(room.Mode);
            }
            byte[] rooms_data = rooms.Release();
            var count = WritersPool.Get(NetworkMessageType.OnlinePlayersCount);
            count.Write(players);
            byte[] count_data = count.Release();
            foreach (var c in Clients.Values)
                if (c.ID >= 0)
                {
                    Send(c, Reliable, count_data);
                    Send(c, Reliable, rooms_data);
                }
        }

        static readonly Dictionary<string, NetworkMessageType> Matches = new Dictionary<string, NetworkMessageType>
        {
            ["start"] = NetworkMessageType.StartMatch, ["time"] = NetworkMessageType.AddMatchTime, ["stop"] = NetworkMessageType.StopMatch
        };

        // "rooms": each room's id, mode and client ids. "start|time|stop <room id> <seconds>": StartMatch, AddMatchTime
        // or StopMatch [uid][seconds] to every client of the room, as the tournament's operator sends them.
        public void Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Room room = null;
            if (words.Length == 1 && words[0] == "rooms")
            {
                Debug.Log("Rooms: " + Rooms.Count);
                foreach (var r in Rooms)
                    Debug.Log("Room " + r.ID + " " + r.Mode + ": " + string.Join(" ", r.Clients.Select(c => c.ID)));
            }
            else if (words.Length == 3 && Matches.TryGetValue(words[0], out var type) && int.TryParse(words[1], out int id)
                && (room = Rooms.Find(r => r.ID == id)) != null && float.TryParse(words[2], out float seconds))
            {
                var w = Writer(type, (int)RoomObjectID.GameSession);
                w.Write(seconds);
                SendRoom(room, w.Release());
                Debug.Log(type + ": room " + id + " " + seconds);
            }
            else
                Debug.Log("Commands: rooms | start|time|stop <room id> <seconds>");
        }
    }
}
