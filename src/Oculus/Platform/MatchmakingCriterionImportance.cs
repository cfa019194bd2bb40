/*
 * Importance of a matchmaking criterion, from Required at 0 down to Low, with Unknown last at 4.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum MatchmakingCriterionImportance : uint
    {
        [Description("REQUIRED")]
        Required,

        [Description("HIGH")]
        High,

        [Description("MEDIUM")]
        Medium,

        [Description("LOW")]
        Low,

        [Description("UNKNOWN")]
        Unknown,
    }
}
