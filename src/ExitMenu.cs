/*
 * On Escape, moves any player camera back to x and y zero, hides CloseMenu, shows OpenMenu and
 * plays a click.
 */
using UnityEngine;

namespace Oblerio
{
    public class ExitMenu : MonoBehaviour
    {
        public GameObject OpenMenu;
        public GameObject CloseMenu;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                var camera = FindObjectOfType<PlayerCamera>();
                // Keeps the camera's depth and skips the reset when no camera exists.
                if (camera != null)
                    camera.transform.position = new Vector3(0, 0, camera.transform.position.z);

                CloseMenu.SetActive(false);
                OpenMenu.SetActive(true);
                SoundManager.Play("Click_Electronic_11");
            }
        }
    }
}
