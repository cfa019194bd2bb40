/*
 * ReconnectParams keeps its GameObject alive across scene loads once it starts.
 * CaptureTheFlagReconnectParams only holds a team id.
 */
using UnityEngine;

namespace Oblerio
{
    public class ReconnectParams : MonoBehaviour
    {
        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>Информация о нашей команде.</summary>
    public class CaptureTheFlagReconnectParams : MonoBehaviour
    {
        public RoomObjectID TeamID;
    }

}
