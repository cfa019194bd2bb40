/*
 * How the app was launched, uint-backed, with each member tagged by an uppercase Description.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum LaunchType : uint
    {
        [Description("UNKNOWN")]
        Unknown,

        [Description("NORMAL")]
        Normal,

        [Description("INVITE")]
        Invite,

        [Description("COORDINATED")]
        Coordinated,
    }
}
