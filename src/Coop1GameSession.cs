using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class Coop1GameSession : CoopGameSession
    {
    }
}
