// Stand-in for UnityEngine.VR (VRDevice, InputTracking): no headset is attached to this machine.
namespace UnityEngine.VR
{
    public static class VRDevice
    {
        public static bool isPresent
        {
            get { return false; }
        }
    }

    public static class InputTracking
    {
        // With no headset there is no tracking origin to move.
        public static void Recenter()
        {
        }
    }
}
