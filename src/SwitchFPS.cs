/*
 * Switches the local player to first person once the camera spawns. It disables AlignCamera and
 * LocalPlayerMove's body rotation, parents the camera at FirstPersonPosition, and hides the body
 * and weapon renderers.
 */
using UnityEngine;
namespace Oblerio {
    public class SwitchFPS : MonoBehaviour {
        public Transform FirstPersonPosition;
        public Renderer BodyRenderer, WeaponRenderer;
        
        void Start () {
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
        }
        
        void OnCameraSpawn(PlayerCamera cam) {
            var align = GetComponent<AlignCamera>();
            align.enabled = false;
            var move = GetComponent<LocalPlayerMove>();
            // Stops update_rigidbody from overwriting the body's yaw with the camera's yaw.
            move.DisableBodyRotation = true;
            cam.transform.SetParent(FirstPersonPosition);
            cam.transform.localPosition = Vector3.zero;
            
            BodyRenderer.enabled = false;
            WeaponRenderer.enabled = false;
        }
    }

}
