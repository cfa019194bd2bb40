/*
 * An abstract component base that declares no members.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public abstract class NetworkManager1 : MonoBehaviour
    {
    }
}
