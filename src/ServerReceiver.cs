/*
 * A component whose Start method does nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class ServerReceiver : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
