/*
 * Runs the co-op session in the CoopGame1 mode, with all room-change and button sync handling
 * inherited.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Coop1GameSession : CoopGameSession
    {
        public override GameMode Mode { get { return GameMode.CoopGame1; } }
    }
}
