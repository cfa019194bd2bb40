/*
 * Game modes; None is the zero value and so the default.
 */
namespace Oblerio
{
    public enum GameMode
    {
        None,
        DeathMatch1,
        TeamDeathMatch1,
        CaptureTheFlag1,
        CaptureTheFlag2,
        SecondScreen1,
        CoopLobby1,
        CoopGame1
    }
}
