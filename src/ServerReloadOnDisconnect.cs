/*
 * A component that declares no members.
 */
using UnityEngine;

namespace Oblerio
{
    public class ServerReloadOnDisconnect : MonoBehaviour
    {
    }
}
