using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Oblerio.Tests
{
    public class NetworkTests : Scene, IDisposable
    {
        const int Port = 17777;
        readonly GameServer server = new GameServer();
        readonly List<GameObject> scene = new List<GameObject>();
        readonly List<(NetworkMessageType, NetworkReader)> got = new List<(NetworkMessageType, NetworkReader)>();
        NetworkSocket peer;
        NetworkConnection peer_server;

        public NetworkTests()
        {
            ClientManager.State = new ClientManager.ClientState();
            Config.Data = (JSONClass)JSON.Parse("{\"multiplayer\":{\"server_ip\":\"127.0.0.1\",\"server_port\":" + Port + "}}");
        }

        public new void Dispose()
        {
            base.Dispose();
            NetworkTransport.Shutdown();
            Config.Data = null;
        }

        T Put<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            scene.Add(go);
            return go.AddComponent<T>();
        }

        void Load()
        {
            scene.ForEach(go => go.active_self = true);
            scene.ForEach(Engine.Activate);
        }

        // The server, the second client's socket and the scene's frames, until done (in real time, for UDP).
        void Run(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
            {
                server.Update();
                peer?.Update();
                Frames(1);
                Thread.Sleep(2);
            }
        }

        // A second client as a bare socket (the scene's Connection holds NetworkConfig.ClientPort).
        void Peer()
        {
            peer = new NetworkSocket { SocketPort = 17790, MaximumConnections = 1 };
            peer.OnConnection += c =>
            {
                peer_server = c;
                c.OnReceive += (conn, channel, data) =>
                {
                    var reader = new NetworkReader((byte[])data.Clone());
                    got.Add((reader.ReadMessageType(), reader));
                };
            };
            peer.Start();
            peer.Connect("127.0.0.1", Port);
            Run(() => peer_server != null);
        }

        void Send(NetworkWriter writer)
        {
            peer_server.Send(peer.ReliableChannelID, writer.Release());
        }

        NetworkReader Next(NetworkMessageType type)
        {
            Run(() => got.Any(m => m.Item1 == type));
            var found = got.First(m => m.Item1 == type);
            got.Remove(found);
            return found.Item2;
        }

        static NetworkWriter Message(NetworkMessageType type, int uid)
        {
            var writer = WritersPool.Get(type);
            writer.Write(uid);
            return writer;
        }

        [Fact]
        public void J36_Connection_finds_the_server_by_broadcast_and_keeps_its_id_on_reconnect()
        {
            Put<ClientManagerSpawner>();
            Load();
            Frames(2);
            float start = Time.time;
            Assert.True(server.Start(Port));
            var connection = UnityEngine.Object.FindObjectOfType<Connection>();
            Run(() => MultiplayerMonitor.IsReady);
            Assert.True(Time.time - start < 3f, "the broadcast comes before the configured address is tried");
            Assert.True(connection.ClientID >= GameServer.FirstClientID);
            Assert.Contains("OnClientInfo: " + connection.ClientID, Log);
            Assert.True(connection.IsConnected);
            Assert.Equal(0, MultiplayerMonitor.PlayersCount);

            int id = connection.ClientID;
            NetworkTransport.Disconnect(server.Host, server.Clients.Keys.Single(), out byte error);
            Run(() => !connection.IsConnected);
            Assert.False(MultiplayerMonitor.IsReady);
            Run(() => connection.IsConnected);
            Assert.Equal(id, connection.ClientID);
            Assert.Equal(id, server.Clients.Values.Single().ID);
        }

        // A killed server sends nothing: the client times out (error 6) and reconnects to the next server on the port.
        [Fact]
        public void J36_Connection_hears_a_killed_server_time_out_and_reconnects_to_a_new_one()
        {
            var killed = System.Diagnostics.Process.Start("dotnet", typeof(GameServer).Assembly.Location + " " + Port);
            Put<ClientManagerSpawner>();
            Load();
            var connection = UnityEngine.Object.FindObjectOfType<Connection>();
            Run(() => connection.IsConnected);
            killed.Kill();
            Assert.True(connection.IsConnected);
            long start = Environment.TickCount64;
            Run(() => !connection.IsConnected);
            Assert.InRange(Environment.TickCount64 - start, 1000, 3000);
            Assert.Contains("DisconnectEvent: 6", Log);
            server.Start(Port);
            Run(() => connection.IsConnected);
            Assert.Single(server.Clients);
        }

        [Fact]
        public void J36_OnlinePartySearch_connects_its_ServerConnection_and_reconnects_after_a_drop()
        {
            var search = Put<OnlinePartySearch>();
            search.AutoReconnectInterval = 1;
            var connection = search.gameObject.AddComponent<ServerConnection>();
            Load();
            Frames(2);
            server.Start(Port);
            Run(() => connection.connected && server.Clients.Count == 1);
            Assert.Contains("OnBroadcastMessage: 127.0.0.1:" + Port, Log);

            NetworkTransport.Disconnect(server.Host, server.Clients.Keys.Single(), out byte error);
            Run(() => !connection.connected);
            Run(() => connection.connected && server.Clients.Count == 1);
            Assert.True(connection.connected);
            Assert.Single(server.Clients);
        }

        [Fact]
        public void J37_Players_meet_in_a_room_see_moves_hits_deaths_and_leave()
        {
            server.Start(Port);
            Put<ClientManagerSpawner>();
            Put<RoomManager>();
            Put<PoolManager>();
            Put<TpsStandalonePlayerInput>();
            Put<CameraSpawn>();
            Put<PlayerBodySpawn>().AutoSpawn = false;
            var session = Put<GameSessionNetworkObject>().gameObject;
            session.AddComponent<DeathMatch1GameSession>();
            var players = session.AddComponent<PlayersManager>();
            players.RemotePlayerPrefab = Resources.Load<GameObject>("RemotePlayer");
            Load();
            Run(() => players.LocalPlayer != null);
            var local = players.LocalPlayer;
            int a = local.net.UID;
            Assert.Equal(players.Manager.Connection.ClientID, a);

            // The second client joins the same mode: it gets the room and the player already there.
            Peer();
            var info = WritersPool.Get(NetworkMessageType.ClientInfo);
            info.Write("0.6.0");
            info.Write("peer");
            info.Write(-1);
            info.Write(-1L);
            info.Write("DeathMatch01");
            Send(info);
            int b = Next(NetworkMessageType.ClientInfo).ReadInt32();
            var join = Message(NetworkMessageType.JoinRoom, 1);
            join.Write(GameMode.DeathMatch1);
            join.Write(-1);
            join.Write(0);
            Send(join);
            var joined = Next(NetworkMessageType.JoinRoom);
            Assert.Equal(1, joined.ReadInt32());
            Assert.Equal(ClientManager.State.RoomID, joined.ReadInt32());
            var spawn = Next(NetworkMessageType.PlayerSpawn);
            Assert.Equal(new object[] { 1, a, "Player" + a, a }, new object[] { spawn.ReadInt32(), spawn.ReadInt32(), spawn.ReadString(), spawn.ReadInt32() });

            var spawned = Message(NetworkMessageType.PlayerSpawn, 1);
            spawned.Write(b);
            spawned.Write(new Vector3(5, 0, 5));
            spawned.Write((int)RoomObjectID.Team1);
            Send(spawned);
            Run(() => players.Players.ContainsKey(b));
            var remote = players.Players[b].PlayerBody.GetComponent<RemotePlayer>();
            Assert.Same(players.Players[b], remote.PlayerInfo);
            Assert.Equal("Player" + b, remote.NameText.text);
            Assert.Equal(new Vector3(5, 0, 5), remote.transform.position);

            var move = Message(NetworkMessageType.PlayerPosition, b);
            move.Write(new Vector3(6, 0, 5));
            move.Write(90f);
            Send(move);
            var remote_move = remote.GetComponent<RemotePlayerMove>();
            Run(() => remote_move.RemoteCurrent.position.x == 6f);
            Assert.Equal(new Vector3(6, 0, 5), remote_move.RemoteCurrent.position);

            // Hits go to the body's owner: the local player's hit on the remote one reaches the peer, and back.
            remote.ApplyHit(7, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.one, 1);
            Assert.Equal(b, Next(NetworkMessageType.ApplyHit).ReadInt32());
            var hit = Message(NetworkMessageType.ApplyHit, a);
            hit.Write(b);
            hit.Write((int)HitSourceType.PlayerShoot);
            hit.Write(Vector3.zero);
            hit.Write(Vector3.forward);
            hit.Write(Vector3.zero);
            hit.Write(10);
            Send(hit);
            var dead = Next(NetworkMessageType.PlayerDead);
            Assert.Equal(new[] { 1, a }, new[] { dead.ReadInt32(), dead.ReadInt32() });
            Assert.Equal(0, local.Health.HealthAmount);

            var died = Message(NetworkMessageType.PlayerDead, 1);
            died.Write(b);
            died.Write(Vector3.zero);
            Send(died);
            Run(() => !remote.gameObject.activeSelf);
            var respawn = Message(NetworkMessageType.PlayerRespawn, b);
            respawn.Write(new Vector3(1, 0, 1));
            Send(respawn);
            Run(() => remote.gameObject.activeSelf);
            Assert.Equal(new Vector3(1, 0, 1), remote_move.RemoteCurrent.position);

            // Leaving: the peer's drop removes its body here; this client's scene change leaves the room.
            peer.ClosePort();
            peer = null;
            Run(() => players.Players.Count == 0);
            Assert.False(remote);
            Game.ChangeScene("MainMenu");
            Run(() => server.Rooms.Count == 0);
            Assert.Empty(server.Rooms);
        }
        [Fact]
        public void J36_NetworkSockets_connect_on_loopback_and_carry_a_pooled_message()
        {
            var server = new NetworkSocket { SocketPort = 17701 };
            var client = new NetworkSocket { SocketPort = 17702, MaximumConnections = 1 };
            string received = null;
            NetworkConnection to_server = null;
            server.OnConnection += c => c.OnReceive += (conn, channel, data) =>
            {
                var reader = new NetworkReader(data);
                Assert.Equal(NetworkMessageType.JoinRoom, reader.ReadMessageType());
                received = reader.ReadString() + ":" + reader.ReadInt32();
            };
            client.OnConnection += c => to_server = c;
            server.Start();
            client.Start();
            try
            {
                client.Connect("127.0.0.1", 17701);
                Poll(() => to_server != null, server, client);
                Assert.NotNull(to_server);
                Assert.Equal(17701, to_server.Port);

                var writer = WritersPool.Get(NetworkMessageType.JoinRoom);
                writer.Write("room");
                writer.Write(42);
                to_server.Send(client.ReliableChannelID, writer.Release());
                Poll(() => received != null, server, client);
                Assert.Equal("room:42", received);
            }
            finally
            {
                server.ClosePort();
                client.ClosePort();
            }
        }

        [Fact]
        public void J37_NetworkPlayerClient_moves_its_player_through_CmdMove()
        {
            var client = Add<NetworkPlayerClient>();
            client.isClient = true;
            Input.SetAxis("Horizontal", 2f);
            Frames(30);
            Input.SetAxis("Horizontal", 0f);
            Assert.Equal(2.5f, client.transform.position.x, 2);
            Assert.Equal(0f, client.transform.position.z);
        }

        static void Poll(System.Func<bool> done, params NetworkSocket[] sockets)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                foreach (var s in sockets)
                    s.Update();
                Thread.Sleep(10);
            }
        }
    }
}
