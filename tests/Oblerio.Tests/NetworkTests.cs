/*
 * Tests of the client networking against a game server that the ServerScene base controls: finding
 * the server by broadcast, reconnecting after a drop or a timeout, a second client taking part in
 * a room through raw messages, and the lower socket and player-client layers. The server is often
 * started only after the client scene is loaded, so the client has to find the server on its own.
 * Run waits for a condition while the game runs. Peer, Send and Next act as the second client,
 * sending and reading messages in protocol order. The socket test uses its own fixed ports and
 * drives its sockets through Poll.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Oblerio.Tests
{
    public class NetworkTests : ServerScene
    {
        [Fact]
        public void J36_Connection_finds_the_server_by_broadcast_and_keeps_its_id_on_reconnect()
        {
            Put<ClientManagerSpawner>();
            Load();
            Frames(2);
            float start = Time.time;
            // The server starts after the client, so the client finds it while already running.
            Assert.True(server.Start(Port));
            var connection = UnityEngine.Object.FindObjectOfType<Connection>();
            Run(() => MultiplayerMonitor.IsReady);
            Assert.True(Time.time - start < 3f, "the broadcast comes before the configured address is tried");
            // The server gives the client an ID of at least GameServer.FirstClientID, and with no
            // game session running there are no players.
            Assert.True(connection.ClientID >= GameServer.FirstClientID);
            Assert.Contains("OnClientInfo: " + connection.ClientID, Log);
            Assert.True(connection.IsConnected);
            Assert.Equal(0, MultiplayerMonitor.PlayersCount);

            int id = connection.ClientID;
            // The server drops the only client. The client notices, the monitor stops being ready,
            // and the client reconnects under the same ID, which is also the one the server now
            // holds.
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
            // The first server is a separate process running the server assembly on the same port,
            // so killing it stops it without any disconnect message.
            var killed = System.Diagnostics.Process.Start("dotnet", typeof(GameServer).Assembly.Location + " " + Port);
            Put<ClientManagerSpawner>();
            Load();
            var connection = UnityEngine.Object.FindObjectOfType<Connection>();
            Run(() => connection.IsConnected);
            killed.Kill();
            // Right after the kill the client still counts itself connected. The drop only comes
            // with the timeout, 1 to 3 seconds later.
            Assert.True(connection.IsConnected);
            long start = Environment.TickCount64;
            Run(() => !connection.IsConnected);
            Assert.InRange(Environment.TickCount64 - start, 1000, 3000);
            Assert.Contains("DisconnectEvent: 6", Log);
            server.Start(Port);
            Run(() => connection.IsConnected);
            // After the timeout the client joins the new in-process server exactly once.
            Assert.Single(server.Clients);
        }

        [Fact]
        public void J36_OnlinePartySearch_connects_its_ServerConnection_and_reconnects_after_a_drop()
        {
            var search = Put<OnlinePartySearch>();
            // The reconnect interval is 1, and the ServerConnection sits on the same object as the
            // search.
            search.AutoReconnectInterval = 1;
            var connection = search.gameObject.AddComponent<ServerConnection>();
            Load();
            Frames(2);
            server.Start(Port);
            Run(() => connection.connected && server.Clients.Count == 1);
            // The server was found through its broadcast from the loopback address on the test
            // port.
            Assert.Contains("OnBroadcastMessage: 127.0.0.1:" + Port, Log);

            NetworkTransport.Disconnect(server.Host, server.Clients.Keys.Single(), out byte error);
            Run(() => !connection.connected);
            // After the server drops it, the connection comes back, and the server holds a single
            // client, not a duplicate.
            Run(() => connection.connected && server.Clients.Count == 1);
            Assert.True(connection.connected);
            Assert.Single(server.Clients);
        }

        // The transport refuses a host name at once: the next broadcast still connects.
        [Fact]
        public void J36_ServerConnection_refused_a_host_name_joins_the_broadcasting_server()
        {
            var connection = Put<ServerConnection>();
            Load();
            Frames(1);
            // The connection to "localhost" is tried before any server exists. The broadcast that
            // follows the server's start still connects it.
            connection.Connect("localhost", Port);
            server.Start(Port);
            Run(() => connection.connected);
            Assert.True(connection.connected);
        }

        [Fact]
        public void J37_Players_meet_in_a_room_see_moves_hits_deaths_and_leave()
        {
            server.Start(Port);
            Put<TpsStandalonePlayerInput>();
            var players = Session(typeof(DeathMatch1GameSession));
            Load();
            Run(() => players.LocalPlayer != null);
            var local = players.LocalPlayer;
            int a = local.net.UID;
            // The local player's UID is the client ID the server gave this connection.
            Assert.Equal(players.Manager.Connection.ClientID, a);

            // The second client joins the same mode: it gets the room and the player already there.
            Peer();
            // The peer's ClientInfo is answered with the peer's own client ID, which is read as b.
            Send(NetworkMessageType.ClientInfo, "0.6.0", "peer", -1, -1L, "DeathMatch01");
            int b = Next(NetworkMessageType.ClientInfo).ReadInt32();
            Send(NetworkMessageType.JoinRoom, 1, GameMode.DeathMatch1, -1, 0);
            var joined = Next(NetworkMessageType.JoinRoom);
            // The join reply starts with 1 and gives the room ID this client is in, followed by a
            // spawn message for player a, the one already in the room.
            Assert.Equal(1, joined.ReadInt32());
            Assert.Equal(ClientManager.State.RoomID, joined.ReadInt32());
            var spawn = Next(NetworkMessageType.PlayerSpawn);
            Assert.Equal(new object[] { 1, a, "Player" + a, a }, new object[] { spawn.ReadInt32(), spawn.ReadInt32(), spawn.ReadString(), spawn.ReadInt32() });

            // The peer spawns its own player b at (5, 0, 5) on team 1, and this client builds a
            // remote body named after b in that spot.
            Send(NetworkMessageType.PlayerSpawn, 1, b, new Vector3(5, 0, 5), (int)RoomObjectID.Team1);
            Run(() => players.Players.ContainsKey(b));
            var remote = players.Players[b].PlayerBody.GetComponent<RemotePlayer>();
            Assert.Same(players.Players[b], remote.PlayerInfo);
            Assert.Equal("Player" + b, remote.NameText.text);
            Assert.Equal(new Vector3(5, 0, 5), remote.transform.position);

            // A position update for b moves the remote body's target to x = 6.
            Send(NetworkMessageType.PlayerPosition, b, new Vector3(6, 0, 5), 90f);
            var remote_move = remote.GetComponent<RemotePlayerMove>();
            Run(() => remote_move.RemoteCurrent.position.x == 6f);
            Assert.Equal(new Vector3(6, 0, 5), remote_move.RemoteCurrent.position);

            // Hits go to the body's owner: the local player's hit on the remote one reaches the peer, and back.
            remote.ApplyHit(7, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.one, 1);
            // The local hit on the remote body is sent on to the peer with b as its first value.
            Assert.Equal(b, Next(NetworkMessageType.ApplyHit).ReadInt32());
            // The peer's hit on the local player takes its health to 0, and this client reports
            // its own death with values 1 and a.
            Send(NetworkMessageType.ApplyHit, a, b, (int)HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.zero, 10);
            var dead = Next(NetworkMessageType.PlayerDead);
            Assert.Equal(new[] { 1, a }, new[] { dead.ReadInt32(), dead.ReadInt32() });
            Assert.Equal(0, local.Health.HealthAmount);

            // The peer's death hides the remote body, and its respawn shows the body again at the
            // new position.
            Send(NetworkMessageType.PlayerDead, 1, b, Vector3.zero);
            Run(() => !remote.gameObject.activeSelf);
            Send(NetworkMessageType.PlayerRespawn, b, new Vector3(1, 0, 1));
            Run(() => remote.gameObject.activeSelf);
            Assert.Equal(new Vector3(1, 0, 1), remote_move.RemoteCurrent.position);

            // Leaving: the peer's drop removes its body here; this client's scene change leaves the room.
            peer.ClosePort();
            peer = null;
            Run(() => players.Players.Count == 0);
            // Unity objects compare false once destroyed, so this checks the remote body is gone
            // after the peer's port closes.
            Assert.False(remote);
            // The scene change takes this client out of the room, after which the server holds no
            // rooms.
            Game.ChangeScene("MainMenu");
            Run(() => server.Rooms.Count == 0);
            Assert.Empty(server.Rooms);
        }
        [Fact]
        public void J36_NetworkSockets_connect_on_loopback_and_carry_a_pooled_message()
        {
            // Two sockets on fixed loopback ports. The client accepts at most one connection.
            var server = new NetworkSocket { SocketPort = 17701 };
            var client = new NetworkSocket { SocketPort = 17702, MaximumConnections = 1 };
            string received = null;
            NetworkConnection to_server = null;
            // Every connection the server accepts reads a JoinRoom message made of a string and an
            // int.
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
                // The connection seen by the client leads to the server's port.
                Assert.Equal(17701, to_server.Port);

                // A pooled writer begins with the message type. Release hands back the bytes to
                // send, which the server reads as "room:42".
                var writer = WritersPool.Get(NetworkMessageType.JoinRoom);
                writer.Write("room");
                writer.Write(42);
                to_server.Send(client.ReliableChannelID, writer.Release());
                Poll(() => received != null, server, client);
                Assert.Equal("room:42", received);
            }
            finally
            {
                // Both ports are closed even when an assertion fails.
                server.ClosePort();
                client.ClosePort();
            }
        }

        [Fact]
        public void J37_NetworkPlayerClient_moves_its_player_through_CmdMove()
        {
            var client = Add<NetworkPlayerClient>();
            // Only the first client is the local player, so only it moves: 30 frames of horizontal
            // input bring it to x 2.5, while the other one stays at the origin.
            client.isClient = client.isLocalPlayer = true;
            var other = Add<NetworkPlayerClient>();
            other.isClient = true;
            Input.SetAxis("Horizontal", 2f);
            Frames(30);
            Input.SetAxis("Horizontal", 0f);
            Assert.Equal(2.5f, client.transform.position.x, 2);
            Assert.Equal(0f, client.transform.position.z);
            Assert.Equal(0f, other.transform.position.x);
        }

        static void Poll(System.Func<bool> done, params NetworkSocket[] sockets)
        {
            // Up to 200 rounds of 10 ms, about 2 seconds. Each round updates every socket so its
            // events fire on this thread, and the loop stops as soon as the condition holds.
            for (int i = 0; i < 200 && !done(); i++)
            {
                foreach (var s in sockets)
                    s.Update();
                Thread.Sleep(10);
            }
        }
    }
}
