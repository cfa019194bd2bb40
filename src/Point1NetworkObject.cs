/*
 * Network object reporting the fixed room ID Point1, which UID returns instead of an assigned id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Point1NetworkObject : NetworkObject
    {
        public override RoomObjectID ID
        {
            get
            {
                return RoomObjectID.Point1;
            }
        }
    }
}
