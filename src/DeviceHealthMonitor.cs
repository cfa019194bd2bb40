/*
 * Every five seconds, sends an unreliable DeviceHealth message with the device serial and the
 * battery level. The serial is read once, on Android only, and is empty elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class DeviceHealthMonitor : NetworkComponent
    {
        void Start()
        {
            StartCoroutine(SendHealthReports());
        }

        IEnumerator SendHealthReports()
        {
            string serial = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject jo = new AndroidJavaObject("android.os.Build");
                serial = jo.GetStatic<string>("SERIAL");
            }

            UnityEngine.Networking.NetworkWriter writer = null;
            WaitForSeconds wait = new WaitForSeconds(5);
            // enabled is checked before each wait, so disabling the component still lets one more
            // report go out before the coroutine ends.
            while (enabled)
            {
                yield return wait;
                writer = net.InitWriter(NetworkMessageType.DeviceHealth);
                writer.Write(serial);
                writer.Write(get_battery());
                net.SendUnReliable(writer);
            }
        }

        /// <summary>
        /// Returns the number in the battery capacity file on Android and 100 elsewhere. It returns
        /// -1 if reading or parsing throws; float.Parse accepts the file's trailing newline.
        /// </summary>
        float get_battery()
        {
            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    var data = System.IO.File.ReadAllText("/sys/class/power_supply/battery/capacity");
                    return float.Parse(data);
                }
                return 100;
            }
            catch (Exception) { }
            return -1;
        }
    }
}
