/*
 * Peer connection states, uint-backed: connected, timed out or closed, with Unknown as zero.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum PeerConnectionState : uint
    {
        [Description("UNKNOWN")]
        Unknown,

        [Description("CONNECTED")]
        Connected,

        [Description("TIMEOUT")]
        Timeout,

        [Description("CLOSED")]
        Closed,
    }
}
