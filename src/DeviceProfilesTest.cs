/*
 * Declares a MonoBehaviour with no members; attaching it adds no behavior.
 */
using UnityEngine;

namespace Oblerio
{
    public class DeviceProfilesTest : MonoBehaviour
    {
    }
}
