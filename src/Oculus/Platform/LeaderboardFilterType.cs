/*
 * Leaderboard filters, none or friends, with Unknown last rather than zero.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum LeaderboardFilterType : uint
    {
        [Description("NONE")]
        None,

        [Description("FRIENDS")]
        Friends,

        [Description("UNKNOWN")]
        Unknown,
    }
}
