/*
 * Holds references for a player on a hoverboard but has no behavior.
 */
using UnityEngine;

namespace Oblerio {
    public class PlayerHoverboard : MonoBehaviour {
        private Transform init_parent;
        private Rigidbody rigidbody;
        private LocalPlayerMove player_move;
        private HoverBoard board;

    }

}
