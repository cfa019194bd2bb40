/*
 * Network object reporting the fixed room ID Ammo3, which UID returns instead of an assigned id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Ammo3NetworkObject : NetworkObject
    {
        public override RoomObjectID ID
        {
            get
            {
                return RoomObjectID.Ammo3;
            }
        }
    }
}
