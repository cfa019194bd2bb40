/*
 * Marker component whose transform is the origin of the camera clip rays.
 */
using UnityEngine;

namespace Oblerio
{
    public class CameraColliderRaycastRoot : MonoBehaviour
    {
        void Start1()
        {

        }

        void FixedUpdate1()
        {
            
        }
    }
}
