/*
 * A component deriving from NetworkManager1 that adds no members.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class ServerNetworkManager1 : NetworkManager1
    {
    }
}
