/*
 * Hides the player camera's aim object as soon as the camera spawns, via the spawn callback.
 */
namespace Oblerio
{
    public class HideMenuCameraAim : UnityEngine.MonoBehaviour
    {
        void Start()
        {
            FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawned);
        }

        void OnCameraSpawned(PlayerCamera cam)
        {
            cam.Aim.gameObject.SetActive(false);
        }
    }
}
