/*
 * Picks spawn points for the local player from those that match the client's team, and respawns
 * the player when PlayersManager reports the local spawn. The team's points are collected once on
 * first use and then reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
public class TeamPlayerSpawnPositionManager : PlayerSpawnPositionManager
{
	private PlayersManager Players;
	private List<Transform>team_points;



	protected override void Awake()
	{
		this.Players = this.GetComponent<PlayersManager>();
		this.Players.OnLocalPlayerSpawn += this.OnLocalPlayerSpawn;
	}

	protected override Transform GetSpawnPoint()
	{
		// With no team and no cached points, no point is returned.
		if( team_points == null && ClientManager.State.TeamID == RoomObjectID.None )
		{
			return null;
		}
		if( team_points == null )
		{
			team_points = new List<Transform>();
			var points = FindObjectsOfType<TeamSpawnPoint>();
			foreach( var point in points )
			{
				if( point.TeamID == ClientManager.State.TeamID )
				{
					team_points.Add( point.transform );
				}
			}
		}

		// The integer Range excludes its maximum, so idx is a valid index; with no matching points
		// the list is empty and indexing it throws.
		var idx = UnityEngine.Random.Range( 0, team_points.Count );

		return team_points[idx];
	}

	private void OnLocalPlayerSpawn()
	{
		this.Respawn( this.Players.LocalPlayer.transform );
	}
}
}
