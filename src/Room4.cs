/*
 * A Room subclass that adds nothing, so it registers with RoomLoader in Awake like any Room.
 */
using UnityEngine;

namespace Oblerio
{
    public class Room4 : Room
    {
    }
}
