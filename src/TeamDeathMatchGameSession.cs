/*
 * Team death-match session reporting TeamDeathMatch1; result messages neither raise OnMatchResult
 * nor stop the match.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public class TeamDeathMatchGameSession : MultiplayerGameSession
{
	public override GameMode Mode { get { return GameMode.TeamDeathMatch1; } }

	protected override void OnResultMessage( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
	}
}
}
