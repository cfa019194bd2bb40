/*
 * A component whose Start method does nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class ServerSender : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
