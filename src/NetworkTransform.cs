/*
 * Declares a MonoBehaviour with no members. Within Oblerio it shadows the UNET component of the
 * same name.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class NetworkTransform : MonoBehaviour
    {
    }
}
