/*
 * Where a flag is: at its base, moving, or dropped.
 */
namespace Oblerio
{
    public enum TheFlagState
    {
        Base,
        Moving,
        Droped
    }
}
