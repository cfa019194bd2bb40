// Stand-in for UnityEngine.Networking's low-level NetworkTransport and its config types: each host is a
// real UDP socket on loopback; connect is a small handshake, data keeps loopback UDP's order, disconnect
// is reported on both sides and LAN discovery sends to 127.0.0.1 only. Events are read by polling
// ReceiveFromHost; the connect retries, the discovery resends and the keep-alive run both there and on the
// host's own thread. Connected peers ping each other every PingInterval ms; one silent for DisconnectTimeout
// ms (UNET's ConnectionConfig defaults, which the callers keep) is disconnected with a Timeout error.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public enum NetworkEventType
    {
        DataEvent = 0,
        ConnectEvent = 1,
        DisconnectEvent = 2,
        Nothing = 3,
        BroadcastEvent = 4
    }

    public enum NetworkError
    {
        Ok = 0,
        WrongHost = 1,
        WrongConnection = 2,
        WrongChannel = 3,
        NoResources = 4,
        Timeout = 6,
        MessageToLong = 7,
        DNSFailure = 11
    }

    /// <summary>
    /// Only two of UNET's QosType members exist here, numbered as in UNET. The channel's type is
    /// never read: every message, on a Reliable channel too, goes out as one plain UDP datagram
    /// with no acknowledgement or resend, unlike UNET, whose Reliable channels resend until the
    /// peer acknowledges.
    /// </summary>
    public enum QosType
    {
        Unreliable = 0,
        Reliable = 3
    }

    [Serializable]
    public class ConnectionConfig
    {
        public byte NetworkDropThreshold = 5;
        public byte MaxConnectionAttempt = 10;
        public List<QosType> Channels = new List<QosType>();

        public byte AddChannel(QosType value)
        {
            Channels.Add(value);
            return (byte)(Channels.Count - 1);
        }
    }

    public class HostTopology
    {
        public ConnectionConfig DefaultConfig;
        public int MaxDefaultConnections;

        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
        {
            DefaultConfig = defaultConfig;
            MaxDefaultConnections = maxDefaultConnections;
        }
    }

    public static class NetworkTransport
    {
        // Packet kinds, the first byte of each datagram.
        const byte ConnectPacket = 1, AcceptPacket = 2, DataPacket = 3, DisconnectPacket = 4, BroadcastPacket = 5, PingPacket = 6;
        const int ConnectRetryMs = 500, PingInterval = 500, DisconnectTimeout = 2000;
        const int MaxMessageSize = 65000;

        class Connection
        {
            public IPEndPoint EndPoint;
            public int Token;
            public bool Connected;
            public int Tries;
            public long NextTry, LastHeard, NextPing;
        }

        record struct Datagram(long Due, IPEndPoint From, byte[] Data);
        record struct NetEvent(NetworkEventType Type, int Connection, int Channel, byte[] Data, NetworkError Error);

        class Host
        {
            public Socket Socket;
            public int Channels, MaxConnections, MaxAttempts, SimMin, SimMax;
            public readonly Queue<Datagram> Incoming = new Queue<Datagram>();
            public readonly Queue<NetEvent> Events = new Queue<NetEvent>();
            public readonly Dictionary<int, Connection> Connections = new Dictionary<int, Connection>();
            public bool Listening;
            public int Key, Version, Subversion;
            public IPEndPoint BroadcastFrom;
            public byte[] BroadcastMessage;
            public byte[] Discovery;
            public IPEndPoint DiscoveryTarget;
            public int DiscoveryInterval;
            public long NextDiscovery;
        }

        static readonly Dictionary<int, Host> hosts = new Dictionary<int, Host>();
        static readonly System.Random random = new System.Random();
        static bool hooked;

        static long Now { get { return Environment.TickCount64; } }

        public static void Init()
        {
            lock (hosts)
            {
                // Peers hear a disconnect when this process ends normally, as they would from Unity's timeout.
                if (!hooked)
                {
                    hooked = true;
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) => Shutdown();
                }
            }
        }

        public static void Shutdown()
        {
            lock (hosts)
            {
                foreach (int id in new List<int>(hosts.Keys))
                {
                    RemoveHost(id);
                }
            }
        }

        public static int AddHost(HostTopology topology, int port, string ip = null)
        {
            return AddHostWithSimulator(topology, 0, 0, port, ip);
        }

        // The simulator delays each received datagram by minTimeout..maxTimeout ms, keeping their order.
        public static int AddHostWithSimulator(HostTopology topology, int minTimeout, int maxTimeout, int port, string ip = null)
        {
            lock (hosts)
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    socket.Bind(new IPEndPoint(ip == null ? IPAddress.Loopback : IPAddress.Parse(ip), port));
                }
                catch (Exception e)
                {
                    socket.Close();
                    Debug.LogError("NetworkTransport.AddHost: cannot open a socket on port " + port + ": " + e.Message);
                    return -1;
                }
                int id = 0;
                while (hosts.ContainsKey(id))
                {
                    id++;
                }
                Host host = new Host
                {
                    Socket = socket,
                    Channels = topology.DefaultConfig.Channels.Count,
                    MaxConnections = topology.MaxDefaultConnections,
                    MaxAttempts = Math.Max(1, (int)topology.DefaultConfig.MaxConnectionAttempt),
                    SimMin = minTimeout,
                    SimMax = Math.Max(minTimeout, maxTimeout)
                };
                hosts[id] = host;
                new Thread(() => Listen(host)) { IsBackground = true, Name = "NetworkTransport host " + id }.Start();
                return id;
            }
        }

        public static bool RemoveHost(int hostId)
        {
            lock (hosts)
            {
                if (!hosts.TryGetValue(hostId, out Host host))
                {
                    return false;
                }
                foreach (Connection connection in host.Connections.Values)
                {
                    SendRaw(host, connection.EndPoint, new byte[] { DisconnectPacket });
                }
                hosts.Remove(hostId);
                host.Socket.Close();
                return true;
            }
        }

        // Drains the socket so that the kernel buffer never overflows between polls, and wakes at least every
        // PingInterval / 5 ms for the keep-alive (Pump).
        static void Listen(Host host)
        {
            byte[] buffer = new byte[65536];
            System.Random delay = new System.Random();
            long lastDue = 0;
            host.Socket.ReceiveTimeout = PingInterval / 5;
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int size = -1;
                try
                {
                    size = host.Socket.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset || e.SocketErrorCode == SocketError.TimedOut)
                {
                }
                catch (Exception)
                {
                    return;
                }
                // Handshakes, retries, keep-alive and discovery run here even while the owner is not polling, as on Unity's own thread.
                lock (hosts)
                {
                    if (!hosts.ContainsValue(host))
                    {
                        return;
                    }
                    if (size >= 0)
                    {
                        long due = 0;
                        if (host.SimMax > 0)
                        {
                            due = lastDue = Math.Max(lastDue, Now + delay.Next(host.SimMin, host.SimMax + 1));
                        }
                        host.Incoming.Enqueue(new Datagram(due, (IPEndPoint)from, buffer.AsSpan(0, size).ToArray()));
                    }
                    Pump(host);
                }
            }
        }

        static void SendRaw(Host host, IPEndPoint to, byte[] packet)
        {
            try
            {
                host.Socket.SendTo(packet, to);
            }
            catch (SocketException)
            {
            }
        }

        static byte[] Packet(byte kind, int value)
        {
            byte[] packet = new byte[5];
            packet[0] = kind;
            BinaryPrimitives.WriteInt32LittleEndian(packet.AsSpan(1), value);
            return packet;
        }

        static int FreeId(Host host)
        {
            int id = 1;
            while (host.Connections.ContainsKey(id))
            {
                id++;
            }
            return id;
        }

        static int Find(Host host, IPEndPoint endPoint)
        {
            foreach (KeyValuePair<int, Connection> pair in host.Connections)
            {
                if (pair.Value.EndPoint.Equals(endPoint))
                {
                    return pair.Key;
                }
            }
            return 0;
        }

        static bool TryGet(int hostId, out Host host, out byte error)
        {
            error = (byte)(hosts.TryGetValue(hostId, out host) ? NetworkError.Ok : NetworkError.WrongHost);
            return host != null;
        }

        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
        {
            lock (hosts)
            {
                if (!TryGet(hostId, out Host host, out error))
                {
                    return 0;
                }
                if (!IPAddress.TryParse(address, out IPAddress ip))
                {
                    error = (byte)NetworkError.DNSFailure;
                    return 0;
                }
                if (host.Connections.Count >= host.MaxConnections)
                {
                    error = (byte)NetworkError.NoResources;
                    return 0;
                }
                int id = FreeId(host);
                Connection connection = new Connection
                {
                    EndPoint = new IPEndPoint(ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip, port),
                    Token = random.Next(),
                    Tries = 1,
                    NextTry = Now + ConnectRetryMs
                };
                host.Connections[id] = connection;
                SendRaw(host, connection.EndPoint, Packet(ConnectPacket, connection.Token));
                return id;
            }
        }

        public static bool Disconnect(int hostId, int connectionId, out byte error)
        {
            lock (hosts)
            {
                if (!TryGet(hostId, out Host host, out error))
                {
                    return false;
                }
                if (!host.Connections.TryGetValue(connectionId, out Connection connection))
                {
                    error = (byte)NetworkError.WrongConnection;
                    return false;
                }
                SendRaw(host, connection.EndPoint, new byte[] { DisconnectPacket });
                host.Connections.Remove(connectionId);
                host.Events.Enqueue(new NetEvent(NetworkEventType.DisconnectEvent, connectionId, 0, null, NetworkError.Ok));
                return true;
            }
        }

        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            lock (hosts)
            {
                if (!TryGet(hostId, out Host host, out error))
                {
                    return false;
                }
                if (!host.Connections.TryGetValue(connectionId, out Connection connection) || !connection.Connected)
                {
                    error = (byte)NetworkError.WrongConnection;
                    return false;
                }
                if (channelId < 0 || channelId >= host.Channels)
                {
                    error = (byte)NetworkError.WrongChannel;
                    return false;
                }
                if (size > MaxMessageSize)
                {
                    error = (byte)NetworkError.MessageToLong;
                    return false;
                }
                byte[] packet = new byte[size + 2];
                packet[0] = DataPacket;
                packet[1] = (byte)channelId;
                Buffer.BlockCopy(buffer, 0, packet, 2, size);
                SendRaw(host, connection.EndPoint, packet);
                return true;
            }
        }

        public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            lock (hosts)
            {
                connectionId = 0;
                channelId = 0;
                receivedSize = 0;
                if (!TryGet(hostId, out Host host, out error))
                {
                    return NetworkEventType.Nothing;
                }
                Pump(host);
                if (host.Events.Count == 0)
                {
                    return NetworkEventType.Nothing;
                }
                NetEvent e = host.Events.Dequeue();
                connectionId = e.Connection;
                channelId = e.Channel;
                error = (byte)e.Error;
                if (e.Data != null)
                {
                    receivedSize = e.Data.Length;
                    if (receivedSize > bufferSize)
                    {
                        error = (byte)NetworkError.MessageToLong;
                    }
                    else
                    {
                        Buffer.BlockCopy(e.Data, 0, buffer, 0, receivedSize);
                    }
                }
                return e.Type;
            }
        }

        static void Pump(Host host)
        {
            long now = Now;
            foreach (KeyValuePair<int, Connection> pair in new List<KeyValuePair<int, Connection>>(host.Connections))
            {
                Connection connection = pair.Value;
                // A connected peer is pinged until it is silent for DisconnectTimeout; a connect is retried MaxAttempts times.
                if (connection.Connected ? now - connection.LastHeard > DisconnectTimeout : now >= connection.NextTry && connection.Tries >= host.MaxAttempts)
                {
                    host.Connections.Remove(pair.Key);
                    host.Events.Enqueue(new NetEvent(NetworkEventType.DisconnectEvent, pair.Key, 0, null, NetworkError.Timeout));
                    continue;
                }
                if (connection.Connected && now >= connection.NextPing)
                {
                    connection.NextPing = now + PingInterval;
                    SendRaw(host, connection.EndPoint, new byte[] { PingPacket });
                }
                if (connection.Connected || now < connection.NextTry)
                {
                    continue;
                }
                connection.Tries++;
                connection.NextTry = now + ConnectRetryMs;
                SendRaw(host, connection.EndPoint, Packet(ConnectPacket, connection.Token));
            }
            if (host.Discovery != null && now >= host.NextDiscovery)
            {
                host.NextDiscovery = now + host.DiscoveryInterval;
                SendRaw(host, host.DiscoveryTarget, host.Discovery);
            }
            Deliver(host, now);
        }

        static void Deliver(Host host, long now)
        {
            while (host.Incoming.TryPeek(out Datagram datagram) && datagram.Due <= now)
            {
                host.Incoming.Dequeue();
                Handle(host, datagram.From, datagram.Data);
            }
        }

        static void Handle(Host host, IPEndPoint from, byte[] data)
        {
            if (data.Length == 0)
            {
                return;
            }
            int id = Find(host, from);
            Connection connection = id == 0 ? null : host.Connections[id];
            if (connection != null)
            {
                connection.LastHeard = Now;
            }
            switch (data[0])
            {
                case ConnectPacket:
                    if (data.Length < 5)
                    {
                        return;
                    }
                    int token = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(1));
                    // The same token is a resent request; another one is the peer starting over.
                    if (connection != null && connection.Token != token)
                    {
                        host.Connections.Remove(id);
                        if (connection.Connected)
                        {
                            host.Events.Enqueue(new NetEvent(NetworkEventType.DisconnectEvent, id, 0, null, NetworkError.Ok));
                        }
                        connection = null;
                    }
                    if (connection == null)
                    {
                        if (host.Connections.Count >= host.MaxConnections)
                        {
                            return;
                        }
                        id = FreeId(host);
                        connection = host.Connections[id] = new Connection { EndPoint = from, Token = token, LastHeard = Now };
                    }
                    if (!connection.Connected)
                    {
                        connection.Connected = true;
                        host.Events.Enqueue(new NetEvent(NetworkEventType.ConnectEvent, id, 0, null, NetworkError.Ok));
                    }
                    SendRaw(host, from, Packet(AcceptPacket, token));
                    break;
                case AcceptPacket:
                    if (connection != null && !connection.Connected && data.Length >= 5 && BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(1)) == connection.Token)
                    {
                        connection.Connected = true;
                        host.Events.Enqueue(new NetEvent(NetworkEventType.ConnectEvent, id, 0, null, NetworkError.Ok));
                    }
                    break;
                case DataPacket:
                    if (connection != null && connection.Connected && data.Length >= 2)
                    {
                        host.Events.Enqueue(new NetEvent(NetworkEventType.DataEvent, id, data[1], data.AsSpan(2).ToArray(), NetworkError.Ok));
                    }
                    break;
                case DisconnectPacket:
                    if (connection != null)
                    {
                        host.Connections.Remove(id);
                        host.Events.Enqueue(new NetEvent(NetworkEventType.DisconnectEvent, id, 0, null, NetworkError.Ok));
                    }
                    break;
                case BroadcastPacket:
                    if (host.Listening && data.Length >= 13
                        && BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(1)) == host.Key
                        && BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(5)) == host.Version
                        && BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(9)) == host.Subversion)
                    {
                        host.BroadcastFrom = from;
                        host.BroadcastMessage = data.AsSpan(13).ToArray();
                        host.Events.Enqueue(new NetEvent(NetworkEventType.BroadcastEvent, 0, 0, null, NetworkError.Ok));
                    }
                    break;
            }
        }

        public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error)
        {
            lock (hosts)
            {
                address = "";
                port = 0;
                network = NetworkID.Invalid;
                dstNode = NodeID.Invalid;
                if (!TryGet(hostId, out Host host, out error))
                {
                    return;
                }
                if (!host.Connections.TryGetValue(connectionId, out Connection connection))
                {
                    error = (byte)NetworkError.WrongConnection;
                    return;
                }
                address = connection.EndPoint.Address.ToString();
                port = connection.EndPoint.Port;
            }
        }

        // Sends the payload from the host's socket every timeout ms, to 127.0.0.1:broadcastPort only.
        public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error)
        {
            lock (hosts)
            {
                if (!TryGet(hostId, out Host host, out error))
                {
                    return false;
                }
                byte[] packet = new byte[13 + size];
                packet[0] = BroadcastPacket;
                BinaryPrimitives.WriteInt32LittleEndian(packet.AsSpan(1), key);
                BinaryPrimitives.WriteInt32LittleEndian(packet.AsSpan(5), version);
                BinaryPrimitives.WriteInt32LittleEndian(packet.AsSpan(9), subversion);
                if (size > 0)
                {
                    Buffer.BlockCopy(buffer, 0, packet, 13, size);
                }
                host.Discovery = packet;
                host.DiscoveryTarget = new IPEndPoint(IPAddress.Loopback, broadcastPort);
                host.DiscoveryInterval = Math.Max(1, timeout);
                host.NextDiscovery = Now + host.DiscoveryInterval;
                SendRaw(host, host.DiscoveryTarget, packet);
                return true;
            }
        }

        public static void SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error)
        {
            lock (hosts)
            {
                if (TryGet(hostId, out Host host, out error))
                {
                    host.Listening = true;
                    host.Key = key;
                    host.Version = version;
                    host.Subversion = subversion;
                }
            }
        }

        public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error)
        {
            lock (hosts)
            {
                address = "";
                port = 0;
                if (TryGet(hostId, out Host host, out error) && host.BroadcastFrom != null)
                {
                    address = host.BroadcastFrom.Address.ToString();
                    port = host.BroadcastFrom.Port;
                }
            }
        }

        public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            lock (hosts)
            {
                receivedSize = 0;
                if (!TryGet(hostId, out Host host, out error) || host.BroadcastMessage == null)
                {
                    return;
                }
                receivedSize = host.BroadcastMessage.Length;
                if (receivedSize > bufferSize)
                {
                    error = (byte)NetworkError.MessageToLong;
                    return;
                }
                Buffer.BlockCopy(host.BroadcastMessage, 0, buffer, 0, receivedSize);
            }
        }
    }
}
