/*
 * Keeps a hidden canvas DistanceToCamera units straight ahead of the player camera. Start disables
 * the canvas. Once the camera spawns, the canvas is parented to the camera's Direction with
 * identity local rotation, and other code can show it through the public canvas field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class MatchWaitCanvas : MonoBehaviour
    {
        [HideInInspector]
        public Canvas canvas;

        public GameObject RedTeamMessageBox;
        public GameObject BlueTeamMessageBox;
        public GameObject SpecTeamMessageBox;

        public float DistanceToCamera = 20f;

        void Start ()
        {
            canvas = GetComponent<Canvas>();
            canvas.enabled = false;

            FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);
        }

        void OnCameraSpawn (PlayerCamera cam)
        {
            transform.SetParent(cam.Direction, false);
            transform.localPosition = new Vector3(0f, 0f, DistanceToCamera);
            transform.localRotation = Quaternion.identity;
        }

    }
}
