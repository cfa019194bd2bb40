/*
 * Wraps Unity's low-level NetworkTransport as a single host socket. Start initialises the
 * transport, adds a reliable and an unreliable channel when the config has none, builds the
 * topology, opens the port and can enable broadcast listening. Update must be called regularly: it
 * drains every queued event and sends broadcast, connect, data and disconnect events to virtual
 * handlers that subclasses may override. A connection is added to Connections when its connect
 * event arrives and removed on disconnect, and incoming data is passed to the matching
 * NetworkConnection. Outgoing traffic goes through Send, Connect, Disconnect and StartBroadcast,
 * all on the stored SocketID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{

    /// <summary>Тонкая обертка вокруг NetworkTransport.</summary>
    [Serializable]
    public class NetworkSocket
    {

        /// <summary>Максимальное кол-во подключений.</summary>
        public int MaximumConnections = 100;


        /// <summary>
        /// Serializable so these settings can be edited in the inspector as part of the socket.
        /// </summary>
        [Serializable]
        public class BroadcastParams
        {
            /// <summary>Включить прослушку широковещательных сообщений по сети.</summary>
            public bool ListeningEnabled;
            /// <summary>Автоматически подключаться к источнику широковещательных сообщений.</summary>
            public bool AutoconnectToBroadcaster;
            /// <summary>Ключ широковещательных сообщений.</summary>
            public int Key = 1;
            /// <summary>Порт для широковещательных сообщений.</summary>
            public int Port;
            /// <summary>Версия сети для широковещательных сообщений.</summary>
            public int NetworkVersion = 1;
            /// <summary>Интервал отправки широковещательных сообщений.</summary>
            public int Interval = 1;
        }

        /// <summary>Настройки широковещательных сообщений.</summary>
        public BroadcastParams Broadcast = new BroadcastParams();

        /// <summary>Настройки сокета.</summary>
        public ConnectionConfig Config = new ConnectionConfig();

        /// <summary>Колбек обработки широковещательного сообщения.</summary>
        public event Action<string, int, byte[]> OnBroadcast;

        /// <summary>ID надежного канала.</summary>
        [HideInInspector]
        public int ReliableChannelID;

        /// <summary>ID ненадежного канала.</summary>
        [HideInInspector]
        public int UnreliableChannelID;

        /// <summary>ID сокета.</summary>
        [HideInInspector]
        public int SocketID;

        /// <summary>Топология сети.</summary>
        [HideInInspector]
        public HostTopology Topology;

        /// <summary>Список подключений.</summary>
        public Dictionary<int, NetworkConnection> Connections = new Dictionary<int, NetworkConnection>();

        /// <summary>Колбек подключения.</summary>
        public event Action<NetworkConnection> OnConnection;

        /// <summary>
        /// Fixed size of the buffer that holds a received broadcast payload.
        /// </summary>
        private const int broadcast_message_size = 1024;
        /// <summary>
        /// Fixed size of the buffer for each received event; this size is passed to ReceiveFromHost
        /// as the buffer length.
        /// </summary>
        private const int receive_message_size = 1024;

        private byte[] broadcast_message_buffer = new byte[broadcast_message_size];
        /// <summary>
        /// One buffer is shared by every receive call, so each handler sees content that the next
        /// event in Update will overwrite.
        /// </summary>
        private byte[] receive_message_buffer = new byte[receive_message_size];

        /// <summary>
        /// Port opened by Start; ChangePort can open a different one later.
        /// </summary>
        public int SocketPort;

        /// <summary>
        /// Latency bounds for the editor-only simulator host; leaving both at zero uses a normal
        /// host.
        /// </summary>
        public int SimulationMinTimeout;
        public int SimulationMaxTimeout;


        /// <summary>
        /// The order matters: the transport must be initialised before channels and hosts, the
        /// topology must exist before OpenPort uses it, and broadcast credentials need the SocketID
        /// that OpenPort sets.
        /// </summary>
        public void Start()
        {
            //Инициализация NetworkTransport
            NetworkTransport.Init();

            //Регистрируем основные 2 канала
            if (Config.Channels.Count == 0)
            {
                // Channels are added only to an empty config. If the config already has channels,
                // the two channel ID fields keep whatever values they already hold.
                ReliableChannelID = Config.AddChannel(QosType.Reliable);
                UnreliableChannelID = Config.AddChannel(QosType.Unreliable);
            }

            //Создаем НКА.
            Topology = new HostTopology(Config, MaximumConnections);

            OpenPort(SocketPort);

            if (Broadcast.ListeningEnabled)
            {
                ListenBroadcast();
            }

        }

        public void OpenPort(int port)
        {
            // The simulator is used only inside the editor and only when a timeout is set; builds
            // always take the plain AddHost path.
            if (Application.isEditor)
            {
                if (SimulationMinTimeout > 0 || SimulationMaxTimeout > 0)
                {
                    Debug.Log("AddHostWithSimulator: " + SimulationMinTimeout + " / " + SimulationMaxTimeout);
                    // The host adds a simulated delay between the minimum and maximum timeouts, in
                    // milliseconds, to each packet.
                    SocketID = NetworkTransport.AddHostWithSimulator(Topology, SimulationMinTimeout, SimulationMaxTimeout, port);
                    return;
                }
            }

            //Создаем сокет.
            SocketID = NetworkTransport.AddHost(Topology, port);
        }

        public void ClosePort()
        {
            NetworkTransport.RemoveHost(SocketID);
            // -1 marks that no host is open.
            SocketID = -1;
        }

        public void ChangePort(int port)
        {
            // Reopens on the new port with the same Topology built in Start.
            ClosePort();
            OpenPort(port);
        }

        /// <summary>Начать прослушку широковещательных сообщений.</summary>
        public byte ListenBroadcast()
        {
            byte error;
            // Broadcast.NetworkVersion is passed as both the version and the subversion, so
            // senders must match both.
            NetworkTransport.SetBroadcastCredentials(SocketID, Broadcast.Key, Broadcast.NetworkVersion, Broadcast.NetworkVersion, out error);

            // Returns the raw NetworkError byte, where 0 means success.
            return error;
        }

        /// <summary>Подключиться к серверу по его IP.</summary>
        public void Connect(string ip, int port)
        {
            byte error;
            // The connection id returned here is not kept; the connection is registered only when
            // its ConnectEvent arrives through Update.
            NetworkTransport.Connect(SocketID, ip, port, 0, out error);

            if (error != 0)
            {
                Debug.LogError("Connect Error: " + error);
            }
        }


        /// <summary>Остановить весь этот вебняк.</summary>
        public void Shutdown()
        {
            // Shuts down the whole transport for every host, not just this socket.
            NetworkTransport.Shutdown();
        }

        /// <summary>Опрос пакетов.</summary>
        public void Update()
        {
            int con_id;
            int chl_id;
            int data_len;
            byte error;

            NetworkEventType recvType;
            // Loops until the queue reports Nothing, so all events waiting at the time of the call
            // are handled in one Update.
            do
            {
                recvType = NetworkTransport.ReceiveFromHost(SocketID, out con_id, out chl_id, receive_message_buffer, receive_message_size, out data_len, out error);

                // Errors are only logged, and the event is still dispatched below.
                if (error != (byte)NetworkError.Ok)
                {
                    Debug.Log(recvType.ToString() + ": " + error);
                }

                switch (recvType)
                {

                    case NetworkEventType.BroadcastEvent:
                        OnBroadcastEvent(con_id, chl_id, receive_message_buffer, receive_message_size, data_len, error);
                        break;

                    case NetworkEventType.ConnectEvent:
                        OnConnectEvent(con_id, chl_id, receive_message_buffer, receive_message_size, data_len, error);
                        break;

                    case NetworkEventType.DataEvent:
                        OnDataEvent(con_id, chl_id, receive_message_buffer, receive_message_size, data_len, error);
                        break;

                    case NetworkEventType.DisconnectEvent:
                        OnDisconnectEvent(con_id, chl_id, receive_message_buffer, receive_message_size, data_len, error);
                        break;
                }
            } while (recvType != NetworkEventType.Nothing);
        }

        /// <summary>Начать выслыку широковещательного сообщения по сети.</summary>
        public void StartBroadcast(byte[] data)
        {
            byte error;
            // Null data is sent as a zero-length payload; the interval and key come from
            // Broadcast.
            bool success = NetworkTransport.StartBroadcastDiscovery(SocketID, Broadcast.Port, Broadcast.Key, Broadcast.NetworkVersion, Broadcast.NetworkVersion,
                                                data, (data != null) ? data.Length : 0, Broadcast.Interval, out error);
        }

        /// <summary>Обработка широковещательного собщения.</summary>
        protected virtual void OnBroadcastEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            // Sender info and the message are fetched only when a callback or autoconnect will use
            // them.
            if (OnBroadcast != null || Broadcast.AutoconnectToBroadcaster)
            {
                string senderAddr;
                int senderPort;
                byte broadcastError;

                NetworkTransport.GetBroadcastConnectionInfo(SocketID, out senderAddr, out senderPort, out broadcastError);

                int receivedSize;
                // The message is copied into broadcast_message_buffer, and the full buffer is
                // passed on without receivedSize.
                NetworkTransport.GetBroadcastConnectionMessage(SocketID, broadcast_message_buffer, broadcast_message_size, out receivedSize, out broadcastError);

                OnBroadcastEvent(senderAddr, senderPort, broadcast_message_buffer);
            }
        }

        /// <summary>
        /// The callback and autoconnect are independent, so both can run for one broadcast.
        /// </summary>
        protected virtual void OnBroadcastEvent(string senderAddr, int senderPort, byte[] data)
        {
            //Колбек
            if (OnBroadcast != null)
                OnBroadcast(senderAddr, senderPort, data);

            //Автоматическое подключение без UI по широковещательному сообщению.
            if (Broadcast.AutoconnectToBroadcaster)
            {
                Debug.Log("Connect to Broadcaster: " + senderAddr + ":" + senderPort);
                // Connecting here also goes through the normal ConnectEvent path before the
                // connection appears in Connections.
                Connect(senderAddr, senderPort);
            }
        }

        /// <summary>Обработка подключения к серверу.</summary>
        protected virtual void OnConnectEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            byte connectionError;
            string address;
            int port;
            UnityEngine.Networking.Types.NetworkID network;
            UnityEngine.Networking.Types.NodeID node;


            //Получаем IP адрес и порт удаленного узла.
            NetworkTransport.GetConnectionInfo(SocketID, recConnectionId, out address, out port, out network, out node, out connectionError);

            // The address and port come from the transport's lookup, but the original event error
            // is passed on rather than connectionError.
            OnConnectEvent(recConnectionId, recChannelId, address, port, network, node, error);
        }

        protected virtual void OnConnectEvent(int recConnectionId, int recChannelId, string address, int port, UnityEngine.Networking.Types.NetworkID network, UnityEngine.Networking.Types.NodeID node, byte error)
        {
            //Create instance of NetworkConnection.
            NetworkConnection conn = new NetworkConnection();
            conn.Socket = this;
            conn.ID = recConnectionId;
            conn.Address = address;
            conn.Port = port;

            // Dictionary.Add throws if a connection with the same id is already registered.
            Connections.Add(recConnectionId, conn);

            if (OnConnection != null)
                OnConnection(conn);
        }

        /// <summary>Обработка явного отключения от сервера.</summary>
        protected virtual void OnDisconnectEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            Debug.Log("OnDisconnectEvent: " + recConnectionId);
            // Ids that are not registered are ignored, so a repeated disconnect does nothing.
            if (Connections.ContainsKey(recConnectionId))
            {
                NetworkConnection connection = Connections[recConnectionId];
                // Removed from the dictionary before Disconnected runs, so that callback no longer
                // finds itself in Connections.
                Connections.Remove(recConnectionId);
                connection.Disconnected();
            }
        }

        /// <summary>Получено сообщение от сервера.</summary>
        protected virtual void OnDataEvent(int recConnectionId, int recChannelId, byte[] recBuffer, int bufferSize, int dataSize, byte error)
        {
            NetworkConnection connection = Connections[recConnectionId];
            // The whole shared receive buffer is passed, not dataSize, so the reader relies on the
            // message's own contents to know where it ends.
            connection.Receive(recChannelId, recBuffer);
        }

        public void Send(int connection_id, int channel_id, byte[] buffer)
        {
            byte error;
            // Sends the whole array length on the given channel, so the buffer must hold exactly
            // the message.
            NetworkTransport.Send(SocketID, connection_id, channel_id, buffer, buffer.Length, out error);
        }

        public void Disconnect(int connection_id)
        {
            byte error;
            NetworkTransport.Disconnect(SocketID, connection_id, out error);
        }
    }
}
