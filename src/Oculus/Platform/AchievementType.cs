/*
 * Achievement kinds as a uint enum, each tagged with an uppercase Description string.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum AchievementType : uint
    {
        [Description("UNKNOWN")]
        Unknown,

        [Description("SIMPLE")]
        Simple,

        [Description("BITFIELD")]
        Bitfield,

        [Description("COUNT")]
        Count,
    }
}
