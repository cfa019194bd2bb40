/*
 * Identifiers for room objects, with None as zero.
 */
namespace Oblerio
{
    public enum RoomObjectID
    {
        None,
        GameSession,
        /// <summary>
        /// Player1 to Player10 hold consecutive values 2 to 11, and Ammo1 to Ammo9 follow as 12 to
        /// 20.
        /// </summary>
        Player1,
        Player2,
        Player3,
        Player4,
        Player5,
        Player6,
        Player7,
        Player8,
        Player9,
        Player10,
        Ammo1,
        Ammo2,
        Ammo3,
        Ammo4,
        Ammo5,
        Ammo6,
        Ammo7,
        Ammo8,
        Ammo9,
        Team1,
        Team2,
        Team3,
        Team4,
        Base1,
        Base2,
        Base3,
        Base4,
        Flag1,
        Flag2,
        Flag3,
        Flag4,
        SpectatorTeam,
        Point1,
        Point2,
        Point3,
        Point4
    }
}
