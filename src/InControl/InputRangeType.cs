/*
 * Value ranges an input can report, from none to everything.
 */
namespace InControl
{
    public enum InputRangeType
    {
        None,
        MinusOneToOne,
        ZeroToOne,
        ZeroToMinusOne,
        ZeroToNegativeInfinity,
        ZeroToPositiveInfinity,
        Everything
    }
}
