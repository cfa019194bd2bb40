/*
 * On start, stops the device screen from dimming or sleeping while the app runs.
 */
using UnityEngine;

namespace Oblerio
{
    public class ScreenNeverSleep : MonoBehaviour
    {
        void Start()
        {
            Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        }
    }
}
