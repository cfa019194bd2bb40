/*
 * Target build kinds, with None as the zero default.
 */
namespace Oblerio
{
    public enum BuildType
    {
        None,
        GoogleVR,
        Amazon,
        GearVR,
        Windows,
        WindowsRift,
        MacOSX
    }
}
