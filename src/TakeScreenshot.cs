/*
 * Saves a PNG screenshot whenever the Screenshot action is pressed. Start looks up the action and
 * disables the component when none is returned. It then builds the shared Screenshots folder path
 * and creates the folder. Exec names each file by the local time to the second and captures the
 * screen at normal size.
 */
using System;
using System.IO;
using UnityEngine;

namespace Oblerio
{
    public class TakeScreenshot : MonoBehaviour
    {
        private PlayerInputAction take_screenshot_action;

        /// <summary>
        /// Static so Exec can be called without an instance, but it is only set once some
        /// instance's Start has run.
        /// </summary>
        private static string path;

        private void Start()
        {
            take_screenshot_action = PlayerInput.GetAction("Screenshot");
            if (take_screenshot_action == null)
            {
                enabled = false;
            }

            if (Application.isEditor)
            {
                path = Environment.CurrentDirectory + Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar +  "Screenshots" + Path.DirectorySeparatorChar;
            }
            else
            {
                path = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "Screenshots" + Path.DirectorySeparatorChar;
            }
            
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        private void Update()
        {
            if (take_screenshot_action.WasPressed)
            {
                Exec();
            }
        }

        private static string get_file_path()
        {
            return path + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".png";
        }

        public static void Exec()
        {
            var file_path = get_file_path();
            Debug.Log("Save Screenshot: " + file_path);
            Application.CaptureScreenshot(file_path, 1);
        }
    }
}
