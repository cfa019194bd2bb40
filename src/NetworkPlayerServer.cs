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

        public float MoveSpeed = 5;

        // Like NetworkPlayer1's: the input is cleaned and clamped, then moves the player on x/z.
        [Command]
        public void CmdMove(Vector2 input)
        {
            input = NaNSafe.Vector2(input);
            transform.position += new Vector3(Mathf.Clamp(input.x, -1f, 1f), 0, Mathf.Clamp(input.y, -1f, 1f)) * MoveSpeed * Time.deltaTime;
        }
    }
}
