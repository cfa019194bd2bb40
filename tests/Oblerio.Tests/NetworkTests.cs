using System.Threading;
using UnityEngine.Networking;
using Xunit;

namespace Oblerio.Tests
{
    public class NetworkTests : Scene
    {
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
