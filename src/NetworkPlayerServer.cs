/*
 * Server side of a split player. It disables itself on instances not running as a server and
 * exposes the CmdMove command that NetworkPlayerClient calls.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class NetworkPlayerServer : NetworkBehaviour
    {
        private NetworkPlayerClient client;

        void Start()
        {
            if (!isServer)
            {
                enabled = false;
                return;
            }

            client = GetComponent<NetworkPlayerClient>();
        }

        [Command]
        public void CmdMove(Vector2 input)
        {

        }
    }
}
