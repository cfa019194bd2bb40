// Test helper: a client's scene against the match server stand-in run in-process, with a bare socket as the
// other device (a second player, the second screen, the tournament's operator); frames run in real time (UDP).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Oblerio.Tests
{
    public abstract class ServerScene : Scene, IDisposable
    {
        protected const int Port = 17777;
        protected readonly GameServer server = new GameServer();
        readonly List<GameObject> scene = new List<GameObject>();
        readonly List<(NetworkMessageType, NetworkReader)> got = new List<(NetworkMessageType, NetworkReader)>();
        protected NetworkSocket peer;
        protected NetworkConnection to_server;
        protected PlayerBodySpawn spawn;

        // A fresh client; it listens for broadcasts on a port of its own, away from any other server running.
        protected ServerScene()
        {
            ClientManager.State = new ClientManager.ClientState();
            NetworkConfig.ClientPort = 17792;
            Config.Data = (JSONClass)JSON.Parse("{\"multiplayer\":{\"server_ip\":\"127.0.0.1\",\"server_port\":" + Port + "}}");
        }

        // The server drops the client first, so the monitor's static state does not outlive the test; the
        // first scene is loaded again, so a later NextScene has a scene after it.
        public new void Dispose()
        {
            var connection = Object.FindObjectOfType<Connection>();
            foreach (var id in server.Clients.Keys.ToList())
                NetworkTransport.Disconnect(server.Host, id, out byte error);
            Run(() => connection == null || !connection.IsConnected);
            peer?.ClosePort();
            base.Dispose();
            NetworkTransport.Shutdown();
            Config.Data = null;
            NetworkConfig.ClientPort = 11000;
            SceneManager.LoadScene(0);
            Frames(1);
        }

        // A scene object with T and more components; Load wakes them all as a scene loads.
        protected T Put<T>(params Type[] more) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            scene.Add(go);
            foreach (var t in more)
                go.AddComponent(t);
            return go.AddComponent<T>();
        }

        protected void Load()
        {
            scene.ForEach(go => go.active_self = true);
            scene.ForEach(Engine.Activate);
            scene.Clear();
        }

        // A multiplayer scene as the README starts it: services, camera, the player's spawn and the session object.
        protected PlayersManager Session(params Type[] more)
        {
            Put<ClientManagerSpawner>();
            Put<RoomManager>();
            Put<PoolManager>();
            Put<CameraSpawn>();
            spawn = Put<PlayerBodySpawn>();
            spawn.AutoSpawn = false;
            var players = Put<PlayersManager>(more.Prepend(typeof(GameSessionNetworkObject)).ToArray());
            players.RemotePlayerPrefab = Resources.Load<GameObject>("RemotePlayer");
            return players;
        }

        // The server, the other device and the scene's frames, until done.
        protected void Run(Func<bool> done)
        {
            for (int i = 0; i < 2000 && !done(); i++)
            {
                server.Update();
                peer?.Update();
                Frames(1);
                Thread.Sleep(2);
            }
        }

        // The other device connects; what the server sends it waits for Next.
        protected void Peer()
        {
            peer = new NetworkSocket { SocketPort = 17791, MaximumConnections = 1 };
            peer.OnConnection += c => (to_server = c).OnReceive += (conn, channel, data) =>
            {
                var reader = new NetworkReader((byte[])data.Clone());
                got.Add((reader.ReadMessageType(), reader));
            };
            peer.Start();
            peer.Connect("127.0.0.1", Port);
            Run(() => to_server != null);
        }

        protected void Send(NetworkWriter writer)
        {
            to_server.Send(peer.ReliableChannelID, writer.Release());
        }

        protected void Send(NetworkMessageType type, params object[] values)
        {
            var w = WritersPool.Get(type);
            foreach (var v in values)
                if (v is int i) w.Write(i);
                else if (v is long l) w.Write(l);
                else if (v is float f) w.Write(f);
                else if (v is string s) w.Write(s);
                else if (v is Vector3 p) w.Write(p);
                else w.Write((GameMode)v);
            Send(w);
        }

        protected NetworkReader Next(NetworkMessageType type)
        {
            Run(() => got.Any(m => m.Item1 == type));
            var found = got.First(m => m.Item1 == type);
            got.Remove(found);
            return found.Item2;
        }
    }
}
