/*
 * Ten room identifiers, Room01 through Room10, valued 0 to 9.
 */
namespace Oblerio
{
    public enum Roguelike1RoomType
    {
        Room01,
        Room02,
        Room03,
        Room04,
        Room05,
        Room06,
        Room07,
        Room08,
        Room09,
        Room10
    }
}
