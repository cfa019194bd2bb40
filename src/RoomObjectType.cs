/*
 * Categories of room object: none, ammo, point or flag.
 */
namespace Oblerio
{
    public enum RoomObjectType
    {
        None,
        Ammo,
        Point,
        Flag
    }
}
