/*
 * Mouse inputs: three buttons, each axis direction, and both scroll directions.
 */
namespace InControl
{
    public enum Mouse
    {
        None,
        LeftButton,
        RightButton,
        MiddleButton,
        NegativeX,
        PositiveX,
        NegativeY,
        PositiveY,
        PositiveScrollWheel,
        NegativeScrollWheel
    }
}
