using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public class TeamDeathMatchGameSession : MultiplayerGameSession
{
	protected override void OnResultMessage( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
	}
}
}
