/*
 * Restarts the scene after the player gazes at this image: a raycast every 0.1 seconds sets
 * look_at_me, the fill rises while it holds and falls otherwise, and a full fill logs analytics,
 * recenters VR and reloads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class RestartCalibration : MonoBehaviour
    {
        private PlayerCamera camera;
        private bool look_at_me;

        private Image image;

        private float interval = 0.1f;

        // Use this for initialization
        void Start()
        {
            image = GetComponent<Image>();

            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
        }

        private void OnCameraSpawn(PlayerCamera cam)
        {
            camera = cam;
        }

        // Update is called once per frame
        void Update()
        {
            if (camera != null)
                CastRay();

            if (look_at_me)
            {
                if (image.fillAmount < 1)
                {
                    // Fills over two seconds of gaze but drains over one.
                    image.fillAmount += Time.deltaTime / 2;

                    // Image clamps fillAmount to 1, so the step that reaches full triggers Restart
                    // once.
                    if (image.fillAmount == 1)
                        Restart();
                }
            }
            else
            {
                if (image.fillAmount > 0)
                    image.fillAmount -= Time.deltaTime;
            }
        }

        void CastRay()
        {
            interval -= Time.deltaTime;

            if (interval > 0)
                return;

            interval = 0.1f;

            RaycastHit hit;
            // Looks up to 100 units along the camera's forward direction; the result persists
            // between casts.
            var res = Physics.Raycast(camera.Position.position, camera.Direction.forward, out hit, 100);

            if (!res)
                look_at_me = false;
            else
                look_at_me = hit.collider.gameObject == gameObject;
        }

        void Restart()
        {
            AnalyticsApi.LogEvent(gameObject.name, "gamepad.restart", new string[]
            {
            "name", GamepadCalibration.GetJoystickNames()
            });

            VRTools.Recenter();
            Game.ReloadScene();
        }
    }
}
