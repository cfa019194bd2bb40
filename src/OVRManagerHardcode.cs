/*
 * Adds an inspector-assigned camera direction transform to OVRManager, with an empty Start.
 */
using UnityEngine;

namespace Oblerio
{
    public class OVRManagerHardcode : OVRManager
    {
        public Transform CameraDirection;
        private void Start()
        {
        }
    }
}
