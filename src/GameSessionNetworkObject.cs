/*
 * Network object reporting the fixed room ID GameSession, which UID returns instead of an assigned
 * id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class GameSessionNetworkObject : NetworkObject
    {
        public override RoomObjectID ID
        {
            get
            {
                return RoomObjectID.GameSession;
            }
        }
    }
}
