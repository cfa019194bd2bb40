// Stand-in for Rewired's ReInput and Player (the input plugin): a player's actions are read from the
// engine stand-in's Input by the action's name, so the host's key/axis commands drive them.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public class PlayerHelper
        {
            readonly Dictionary<int, Player> by_id = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                Player player;
                if (!by_id.TryGetValue(playerId, out player))
                    by_id[playerId] = player = new Player();
                return player;
            }
        }

        public static readonly PlayerHelper players = new PlayerHelper();
    }

    public class Player
    {
        internal Player()
        {
        }

        public float GetAxis(string actionName)
        {
            return Input.GetAxis(actionName);
        }

        public bool GetButton(string actionName)
        {
            return Input.GetButton(actionName);
        }

        public bool GetButtonDown(string actionName)
        {
            return Input.GetButtonDown(actionName);
        }
    }
}
