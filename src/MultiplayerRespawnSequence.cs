/*
 * Respawn sequence type for multiplayer; it adds nothing to RespawnSequence.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public class MultiplayerRespawnSequence : RespawnSequence
{
}
}
