// Stand-in for the InControl plugin's UnityInputDeviceProfile base and its AutoDiscover attribute:
// a profile names the joysticks it serves and the platforms it runs on.
using System;
using UnityEngine;

namespace InControl
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoDiscover : Attribute
    {
    }

    public class UnityInputDeviceProfile
    {
        public string[] JoystickNames;
        protected string[] SupportedPlatforms;

        // No platform list means every platform; otherwise one entry must appear in the platform's name.
        public bool IsSupportedOnThisPlatform
        {
            get
            {
                if (SupportedPlatforms == null || SupportedPlatforms.Length == 0)
                    return true;
                string platform = Application.platform.ToString();
                foreach (var name in SupportedPlatforms)
                    if (platform.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
                return false;
            }
        }
    }
}
