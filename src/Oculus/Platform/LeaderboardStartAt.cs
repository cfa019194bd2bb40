/*
 * Where a leaderboard listing starts: at the top or centred on the viewer; Unknown comes last.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum LeaderboardStartAt : uint
    {
        [Description("TOP")]
        Top,

        [Description("CENTERED_ON_VIEWER")]
        CenteredOnViewer,

        [Description("UNKNOWN")]
        Unknown,
    }
}
