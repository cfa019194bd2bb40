/*
 * Plays a click sound and quits the application when the configured key, Escape by default, is
 * released.
 */
using UnityEngine;

namespace Oblerio
{
    public class ExitGame : MonoBehaviour
    {
        public KeyCode Key = KeyCode.Escape;

        void Update()
        {
            if (Input.GetKeyUp(Key))
            {
                SoundManager.Play("Click_Electronic_11");
                Application.Quit();
            }
        }
    }
}
