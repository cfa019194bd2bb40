/*
 * Keeps one connection to the match server. On start it listens for server broadcasts, and after
 * three seconds it tries the configured address. Whichever attempt starts first wins, because both
 * check the IsConnecting and IsConnected flags. The client counts as connected only when the
 * server answers its details with a ClientInfo message. Incoming messages go to a registered
 * handler by type, or to OnReceive otherwise.
 */
namespace Oblerio {
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// Maps a message type to the handler that consumes it; a type listed here is never raised
    /// through OnReceive.
    /// </summary>
    public class ServerMessageHandlers : Dictionary<NetworkMessageType, ServerMessageHandler> {}

    public class Connection : MonoBehaviour
    {
        public float ReconnectInterval;
        [HideInInspector]
        public NetworkConnection Server;

        [HideInInspector]
        public bool IsConnected;
        [HideInInspector]
        public bool IsConnecting;
        [HideInInspector]
        public NetworkSocket Socket = new NetworkSocket();
        [HideInInspector]
        public int ClientID = -1;
        [HideInInspector]
        public long ServerID = -1;

        public ServerMessageHandlers MessageHandlers = new ServerMessageHandlers();

        public event Action OnConnect;
        public event Action OnDisconnect;
        public event Action<NetworkMessageType, NetworkReader, int, byte[]> OnReceive;

        IEnumerator Start()
        {
            Socket.MaximumConnections = 1;
            Socket.SocketPort = NetworkConfig.ClientPort;
            Socket.Broadcast.Key = NetworkConfig.BroadcastKey;

            Socket.Config.NetworkDropThreshold = NetworkConfig.NetworkDropThreshold;
            Socket.Config.MaxConnectionAttempt = NetworkConfig.MaxConnectionAttempt;

            Socket.OnConnection += Socket_OnConnection;
            Socket.OnBroadcast += Socket_OnBroadcast;
            MessageHandlers.Add(NetworkMessageType.ClientInfo, OnClientInfo);
            MultiplayerMonitor.Listen(this);
            Socket.Start();
            Socket.ListenBroadcast();
            // The three-second wait gives a broadcast the first chance; if one already started a
            // connection, Connect returns early on the flags.
            yield return new WaitForSeconds(3);
            Connect();
        }

        void Update()
        {
            Socket.Update();
        }

        void OnApplicationPause(bool paused)
        {
            if (paused && Server != null)
            {
                Socket.Disconnect(Server.ID);
            }
        }

        void Connect()
        {
            if (IsConnecting || IsConnected) return;
            IsConnecting = true;
            IsConnected = false;
            Socket.Connect(Config.ServerIP, Config.ServerPort);
            Debug.Log("Connect: " + Config.ServerIP + ":" + Config.ServerPort);
        }

        void Socket_OnBroadcast(string address, int port, byte[] data)
        {
            if (IsConnecting || IsConnected) return;
            IsConnecting = true;
            IsConnected = false;
            Socket.Connect(address, port);
            Debug.Log("Connect: " + address + ":" + port);
        }

        void Socket_OnConnection(NetworkConnection connection)
        {
            Debug.Log($"Socket_OnConnection: " + connection.Address + ":" + connection.Port);

            Server = connection;
            Server.OnReceive += Server_OnReceive;
            Server.OnDisconnect += Server_OnDisconnect;
            // IsConnected stays false here and turns true only in OnClientInfo, when the server
            // answers this message.
            SendClientInfo();
        }

        void Server_OnDisconnect(NetworkConnection connection)
        {
            Server = null;
            IsConnecting = false;
            IsConnected = false;

            OnDisconnect?.Invoke();
            // A ReconnectInterval of zero or less leaves the client disconnected; otherwise the
            // retry always targets the configured address.
            if (ReconnectInterval > 0)
            {
                Invoke(nameof(Connect), ReconnectInterval);
            }
        }

        void SendClientInfo()
        {
            var writer = WritersPool.Get(NetworkMessageType.ClientInfo);
            writer.Write(GameConfig.Data.Version);
            writer.Write(SystemInfo.deviceModel);
            writer.Write(ClientID);
            writer.Write(ServerID);
            writer.Write(Game.ActiveScene);
            // Wire order is version, device model, client id, server id, active scene.
            Server.Send(Socket.ReliableChannelID, writer.Release());
        }

        void OnClientInfo(NetworkReader reader, int channel_id, byte[] data)
        {
            ClientID = reader.ReadInt32();
            Debug.Log("OnClientInfo: " + ClientID);
            IsConnecting = false;
            IsConnected = true;
            OnConnect?.Invoke();
        }

        void Server_OnReceive(NetworkConnection connection, int channel_id, byte[] data)
        {
            var r = new NetworkReader(data);
            var type = r.ReadMessageType();
            // The reader has already consumed the type, so handlers and OnReceive subscribers
            // start reading at the message body.
            if (MessageHandlers.ContainsKey(type)) { MessageHandlers[type](r, channel_id, data); }
            else { OnReceive?.Invoke(type, r, channel_id, data); }
        }
    }
}
