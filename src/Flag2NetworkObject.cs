/*
 * Network object reporting the fixed room ID Flag2, which UID returns instead of an assigned id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Flag2NetworkObject : NetworkObject
    {
        public override RoomObjectID ID
        {
            get
            {
                return RoomObjectID.Flag2;
            }
        }
    }
}
