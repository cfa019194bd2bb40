/*
 * Drives Unity's low-level NetworkTransport directly. Start opens a host on the client port with
 * one reliable and one unreliable channel and enables broadcast reception. Update drains every
 * pending transport event each frame and routes it to a virtual handler. A broadcast arriving
 * while idle starts a connection to its sender. The connect event records the connection id used
 * by Send and raises OnConnected, and a disconnect clears both flags and raises OnDisconnected.
 * Subclasses can override any handler.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace Oblerio
{
    public class ServerConnection : MonoBehaviour
    {
        const int broadcast_message_size = 1024;
        const int receive_message_size = 1024;

        protected int reliable_channel_id;
        protected int unreliable_channel_id;
        protected int socketId;
        /// <summary>
        /// Set only by the connect event; Send and Disconnect use it, so before the first
        /// connection they target id 0.
        /// </summary>
        protected int connection_id;

        public event Action OnConnected;
        public event Action OnDisconnected;
        public event Action<byte[]> OnReceived;

        [HideInInspector]
        public bool connecting;
        [HideInInspector]
        public bool connected;
        byte[] broadcast_message_buffer = new byte[broadcast_message_size];
        byte[] receive_message_buffer = new byte[receive_message_size];

        void Start()
        {
            NetworkTransport.Init();

            // Initialize the connection config
            ConnectionConfig config = new ConnectionConfig();
            config.NetworkDropThreshold = NetworkConfig.NetworkDropThreshold;
            reliable_channel_id = config.AddChannel(QosType.Reliable);
            unreliable_channel_id = config.AddChannel(QosType.Unreliable);

            // Initialize the host topology
            HostTopology topology = new HostTopology(config, 10);

            // Initialize Host
            socketId = NetworkTransport.AddHost(topology, NetworkConfig.ClientPort);

            ListenBroadcast();
        }

        byte ListenBroadcast()
        {
            byte error;
            // Only broadcasts whose key, version and subversion match are received: the key is 1,
            // and the configured broadcast key fills both version and subversion.
            NetworkTransport.SetBroadcastCredentials(
                socketId,
                1,
                NetworkConfig.BroadcastKey,
                NetworkConfig.BroadcastKey,
                out error);

            return error;
        }

        void OnDestroy()
        {
            // Shutdown closes the whole NetworkTransport layer, not just this host.
            NetworkTransport.Shutdown();
        }

        public void Connect(string ip, int port)
        {
            if (connecting || connected)
            {
                Debug.LogError($"ServerConnection.Connect(): Already connecting or connected");
                return;
            }
            Debug.Log("Connecting: " + ip + ":" + port);
            // connecting is set before the transport call and is cleared by a connect or
            // disconnect event, or at once when the transport refuses the call.
            connecting = true;
            byte error;
            // The connection id returned here is not kept; connection_id is filled in from the
            // connect event instead.
            NetworkTransport.Connect(socketId, ip, port, 0, out error);
            if (error != (byte)NetworkError.Ok)
            {
                Debug.LogError("Connect Error: " + error);
                connecting = false;
            }
        }

        public void Disconnect()
        {
            byte error;
            NetworkTransport.Disconnect(socketId, connection_id, out error);
        }

        void Update()
        {
            int recConnectionId;
            int recChannelId;
            int dataSize;
            byte error;

            NetworkEventType recNetworkEvent;
            // Loops until the transport reports Nothing, so all events queued since the last frame
            // are handled in one Update.
            do
            {
                // The first out value is the event's connection id, passed on to handlers as
                // recConnectionId; every event is read into the same receive buffer.
                recNetworkEvent = NetworkTransport.ReceiveFromHost(
                        socketId,
                        out recConnectionId,
                        out recChannelId,
                        receive_message_buffer,
                        receive_message_size,
                        out dataSize,
                        out error);

                if (error != (byte)NetworkError.Ok)
                {
                    Debug.Log($"{recNetworkEvent}: {error}");
                }

                switch (recNetworkEvent)
                {
                    case NetworkEventType.BroadcastEvent:
                        OnBroadcastEvent(recConnectionId, recChannelId, receive_message_buffer, receive_message_size, dataSize, error);
                        break;
                    case NetworkEventType.ConnectEvent:
                        OnConnectEvent(recConnectionId, recChannelId, receive_message_buffer, receive_message_size, dataSize, error);
                        break;
                    case NetworkEventType.DataEvent:
                        OnDataEvent(recConnectionId, recChannelId, receive_message_buffer, receive_message_size, dataSize, error);
                        break;
                    case NetworkEventType.DisconnectEvent:
                        OnDisconnectEvent(recConnectionId, recChannelId, receive_message_buffer, receive_message_size, dataSize, error);
                        break;
                }
            }
            while (recNetworkEvent != NetworkEventType.Nothing);
        }

        protected virtual void OnBroadcastEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            // Broadcasts are ignored while an attempt is pending or a connection is up, so only
            // the first server heard is joined.
            if (connecting || connected) return;

            byte info_error;
            NetworkTransport.GetBroadcastConnectionInfo(socketId, out string ip, out int port, out info_error);

            byte broadcast_error;
            NetworkTransport.GetBroadcastConnectionMessage(socketId,
                broadcast_message_buffer, broadcast_message_size,
                out int receivedSize, out broadcast_error);

            // The whole message buffer is passed and receivedSize is not, so bytes beyond the new
            // message may be left from an earlier broadcast.
            OnBroadcastMessage(ip, port, broadcast_message_buffer);
        }

        protected virtual void OnBroadcastMessage(string ip, int port, byte[] message)
        {
            Debug.Log($"OnBroadcastMessage: " + ip + ":" + port);
            Connect(ip, port);
        }

        protected virtual void OnConnectEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            NetworkTransport.GetConnectionInfo(socketId, recConnectionId, out string address, out int port,
                out NetworkID network, out NodeID node, out byte info_error);
            OnConnectEvent(recConnectionId, recChannelId, address, port, network, node, error);
        }

        protected virtual void OnConnectEvent(int recConnectionId, int recChannelId, string address, int port, NetworkID network, NodeID node, byte error)
        {
            Debug.Log($"OnConnectEvent: " + address);
            connection_id = recConnectionId;
            connecting = false;
            connected = true;
            OnConnected?.Invoke();
        }

        protected virtual void OnDisconnectEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            Debug.Log($"OnDisconnectEvent: " + recConnectionId);
            // Both flags are cleared whether the event ended a live connection or a pending
            // attempt, so Connect may be called again.
            connecting = false;
            connected = false;
            OnDisconnected?.Invoke();
        }

        protected virtual void OnDataEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            var reader = new NetworkReader(recBuffer);
            var msgType = reader.ReadMessageType();
            // Subscribers get the shared 1024-byte receive buffer without the data size. The next
            // event overwrites it, so a subscriber that keeps the bytes must copy them.
            OnReceived?.Invoke(recBuffer);
        }

        public void SendReliable(byte[] buffer)
        {
            Send(reliable_channel_id, buffer);
        }

        public void SendUnReliable(byte[] buffer)
        {
            Send(unreliable_channel_id, buffer);
        }

        public void Send(int channel_id, byte[] buffer)
        {
            byte error;
            NetworkTransport.Send(socketId, connection_id, channel_id, buffer, buffer.Length, out error);
        }
    }
}
