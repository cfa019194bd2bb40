/*
 * Callback taking a PlayerInfo, a message type and a NetworkReader.
 */
using UnityEngine.Networking;

namespace Oblerio
{
    public delegate void MessageHandler(PlayerInfo pi, NetworkMessageType message_type, NetworkReader reader);
}
