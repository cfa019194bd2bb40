/*
 * Base room: in Awake it reports itself to RoomLoader, and PassList lists the transforms that
 * passages are snapped to.
 */
using UnityEngine;

namespace Oblerio
{
    public class Room : MonoBehaviour
    {
        public Transform[] PassList;

        protected virtual void Awake()
        {
            RoomLoader.RoomLoaded(this);
        }
    }
}
