// Stand-in for UNET's relay ids (UnityEngine.Networking.Types) and the matchmaking namespace that src/
// imports (UnityEngine.Networking.Match, nothing of it is used). A direct loopback connection goes
// through no relay, so its ids read Invalid, as in Unity.
namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue
    }

    public enum NodeID : ushort
    {
        Invalid = 0
    }
}

namespace UnityEngine.Networking.Match
{
}
