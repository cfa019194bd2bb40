/*
 * Fixes the build target in a static readonly field. As initialized here it is GoogleVR, so
 * IsGearVR returns false.
 */
namespace Oblerio
{
    public static class PlatformInfo
    {
        public static readonly BuildType BuildType = BuildType.GoogleVR;

        public static bool IsGearVR
        {
            get
            {
                return BuildType == BuildType.GearVR;
            }
        }
    }
}
