/*
 * Like NetworkConnectionMessage, but without the connection argument.
 */
using UnityEngine.Networking;

namespace Oblerio
{
    public delegate void ServerMessageHandler(NetworkReader reader, int channel_id, byte[] data);
}
