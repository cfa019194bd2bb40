/*
 * Shared base for local and remote movement, holding only the IsGrounded flag.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class PlayerMove : NetworkComponent {
        [HideInInspector]
        public bool IsGrounded = false;
    }
}
