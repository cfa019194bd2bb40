/*
 * Eases this object toward a point Distance units left of the spawned player camera, once the
 * spawn callback hands the camera over.
 */
using UnityEngine;

namespace Oblerio
{
    public class AlignHelpCanvas : MonoBehaviour
    {
        private PlayerCamera camera;

        public float Speed = 1;
        public float Distance = 5;

        // Use this for initialization
        void Start()
        {
            FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);
        }

        private void OnCameraSpawn(PlayerCamera camera)
        {
            this.camera = camera;
        }

        // Update is called once per frame
        void Update()
        {
            // Uses unscaled time, so following continues when Time.timeScale is zero; each frame
            // closes Time.unscaledDeltaTime * Speed of the gap.
            if(camera != null)
                transform.position = Vector3.Lerp(transform.position, camera.Position.position + Vector3.left * Distance, Time.unscaledDeltaTime * Speed);
        }
    }
}
