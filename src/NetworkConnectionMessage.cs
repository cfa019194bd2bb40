/*
 * Callback for a connection's message: reader, channel id and raw bytes.
 */
using UnityEngine.Networking;

namespace Oblerio
{
    public delegate void NetworkConnectionMessage(NetworkConnection connection, NetworkReader reader, int channel_id, byte[] data);
}
