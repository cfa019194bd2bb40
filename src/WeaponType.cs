/*
 * Weapon kinds; None marks an empty slot in WeaponManagerLocal.
 */
namespace Oblerio
{
    public enum WeaponType
    {
        None,
        Handgun,
        AssaultRifle,
        Shootgun,
        HeavyRifle
    }
}
