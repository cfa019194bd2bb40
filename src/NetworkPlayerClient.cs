/*
 * Client side of a split player: each frame with nonzero axis input, it sends that input to the
 * server through the CmdMove command on NetworkPlayerServer. On instances that are not the local
 * player, it disables itself in Start, which stops its Update.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    [RequireComponent(typeof(NetworkPlayerServer))]
    public class NetworkPlayerClient : NetworkBehaviour
    {
        private NetworkPlayerServer server;

        void Start()
        {
            if (!isLocalPlayer)
            {
                enabled = false;
                return;
            }

            // The RequireComponent attribute ensures this lookup finds a NetworkPlayerServer on
            // the same object.
            server = GetComponent<NetworkPlayerServer>();
        }

        void Update()
        {
            Vector2 input = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            if (input.magnitude > 0)
            {
                // CmdMove is a Command, so calling it here sends the input to the server instead
                // of running locally.
                server.CmdMove(input);
            }
        }
    }
}
