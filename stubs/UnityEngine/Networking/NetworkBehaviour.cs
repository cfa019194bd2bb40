// Stand-in for UNET's high-level scripting types, as plain data: nothing is replicated, a [Command]
// runs where it is called, and the role flags are fields that the scene sets (false by default, as
// for an object that is not spawned). For Oblerio's src/ to build and run.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer;
        public bool isClient;
        public bool isLocalPlayer;
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        static uint lastId;

        public uint netId;

        void Awake()
        {
            netId = ++lastId;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute
    {
    }
}
