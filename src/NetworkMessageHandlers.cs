/*
 * Dictionary mapping each network message type to its handler.
 */
using System.Collections.Generic;

namespace Oblerio
{
    public class NetworkMessageHandlers : Dictionary<NetworkMessageType, MessageHandler>
    {
    }
}
