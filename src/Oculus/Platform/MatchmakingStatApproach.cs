/*
 * Matchmaking stat approaches, trailing or swingy, with Unknown as zero.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum MatchmakingStatApproach : uint
    {
        [Description("UNKNOWN")]
        Unknown,

        [Description("TRAILING")]
        Trailing,

        [Description("SWINGY")]
        Swingy,
    }
}
