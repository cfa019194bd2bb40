/*
 * Fixes the shared capture-the-flag session to the CaptureTheFlag2 mode and keeps all of its
 * behaviour.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class CaptureTheFlag2GameSession : CaptureTheFlagGameSession
    {
        public override GameMode Mode
        {
            get
            {
                return GameMode.CaptureTheFlag2;
            }
        }
    }
}
