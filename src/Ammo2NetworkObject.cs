/*
 * Network object reporting the fixed room ID Ammo2, which UID returns instead of an assigned id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Ammo2NetworkObject : NetworkObject
    {
        public override RoomObjectID ID
        {
            get
            {
                return RoomObjectID.Ammo2;
            }
        }
    }
}
