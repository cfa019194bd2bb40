/*
 * Gives scene objects an identity in a room and a way to send messages to the server.
 * NetworkObject finds the RoomManager in Awake, registers with it in Start unless
 * SkipAddNetworkObject is set, and unregisters in OnDestroy. The Init writers take a pooled
 * NetworkWriter and prefix the object's UID. The Send methods pass the released buffer to the
 * server on the reliable or unreliable channel. NetworkComponent gives sibling scripts a cached
 * reference to the NetworkObject.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    /// <summary>
    /// RequireComponent makes Unity add a NetworkObject whenever this component is added.
    /// </summary>
    [RequireComponent(typeof(NetworkObject))]
    public class NetworkComponent : MonoBehaviour
    {
        [HideInInspector]
        public NetworkObject net;

        protected virtual void Awake ()
        {
            net = GetComponent<NetworkObject>();
        }

    }

    public class NetworkObject : MonoBehaviour
    {
        [HideInInspector]
        public RoomManager manager;

        private int uid = -1;

        [HideInInspector]
        public int UID
        {
            get
            {
                // A subclass with a fixed room ID uses that ID as its UID, overriding any assigned
                // value; otherwise the assigned uid is returned, which is -1 until set.
                return ID != RoomObjectID.None ? (int)ID : uid;
            }

            set
            {
                uid = value;
            }
        }

        [HideInInspector]
        public bool SkipAddNetworkObject;

        public NetworkMessageHandlers MessageHandlers = new NetworkMessageHandlers();

        public virtual RoomObjectID ID { get { return RoomObjectID.None; } }

        void Awake ()
        {
            manager = FindObjectOfType<RoomManager>();
        }

        void Start ()
        {
            if (manager != null && !SkipAddNetworkObject)
            {
                manager.AddNetworkObject(this);
            }
        }

        public void AddMessageHandler (NetworkMessageType type, MessageHandler handler)
        {
            // Dictionary.Add throws if a handler for this type is already registered.
            MessageHandlers.Add(type, handler);
        }

        public NetworkWriter InitWriter (NetworkMessageType type)
        {
            var stream = WritersPool.Get(type);
            stream.Write(UID);
            return stream;
        }

        public NetworkWriter InitDirectWriter (NetworkMessageType type, PlayerInfo pi)
        {
            return InitDirectWriter(type, pi.ID);
        }

        public NetworkWriter InitDirectWriter (NetworkMessageType type, int player_id)
        {
            // A direct message is wrapped as the target player id, then the inner message type as
            // a byte, then this object's UID.
            var stream = WritersPool.Get(NetworkMessageType.Direct);
            stream.Write(player_id);
            stream.Write((byte)type);
            stream.Write(UID);
            return stream;
        }

        void OnDestroy ()
        {
            if (manager != null)
            {
                manager.RemoveNetworkObject(this);
            }
        }

        public void SendReliable (NetworkWriter writer)
        {
            // Nothing is sent when the manager, connection or server is missing.
            if (manager != null && manager.Connection != null && manager.Connection.Server != null)
            {
                manager.Connection.Server.Send(manager.Connection.Socket.ReliableChannelID, writer.Release());
            }
        }

        public void SendUnReliable (NetworkWriter writer)
        {
            if (manager != null && manager.Connection != null && manager.Connection.Server != null)
            {
                manager.Connection.Server.Send(manager.Connection.Socket.UnreliableChannelID, writer.Release());
            }
        }

        public void SendUnReliable (byte[] data)
        {
            if (manager != null && manager.Connection != null && manager.Connection.Server != null)
            {
                manager.Connection.Server.Send(manager.Connection.Socket.UnreliableChannelID, data);
            }
        }

    }
}
