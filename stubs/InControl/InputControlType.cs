// Stand-in for the InControl plugin's InputControlType: the gamepad controls that Oblerio's src/ names.
namespace InControl
{
    public enum InputControlType
    {
        None,
        LeftStickButton,
        LeftBumper,
        LeftTrigger,
        RightBumper,
        RightTrigger,
        Action1,
        Action2,
        Action3,
        Action4,
        Start,
        Options
    }
}
