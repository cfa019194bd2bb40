/*
 * Base for death-match sessions. A result message carries the winner's client ID and name, which
 * show as a win when they match this client, and then the match stops.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public abstract class DeathMatchGameSession : MultiplayerGameSession
{
	public NetworkPointSpawner PointSpawner;

	protected override void OnResultMessage( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		// The ID is read before the name, so the sender must write them in that order.
		var player_id = reader.ReadInt32();
		var player_name = reader.ReadString();
		if( player_id == this.net.manager.Connection.ClientID )
		{
			this.OnMatchResultExec( new MatchResultInfo { Message = "YOU WIN!!!", YouWin = true } );
		}
		else
		{
			this.OnMatchResultExec( new MatchResultInfo { Message = player_name + " WIN!", YouWin = false } );
		}

		this.RestartSequence.StopMatch();
	}
}
}
