/*
 * Declares a MonoBehaviour with no members; attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Broadcast : MonoBehaviour
    {
    }
}
