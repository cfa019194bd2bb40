/*
 * Network object reporting the fixed room ID Ammo1, which UID returns instead of an assigned id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Ammo1NetworkObject : NetworkObject
    {
        public override RoomObjectID ID
        {
            get
            {
                return RoomObjectID.Ammo1;
            }
        }
    }
}
