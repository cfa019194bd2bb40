/*
 * Serializable team settings holding one material per team, with a lookup by team ID that is built
 * lazily on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
	[Serializable]
	public class TeamsConfig 
	{
		public TeamConfig Team1;
		public TeamConfig Team2;
		public TeamConfig Team3;
		public TeamConfig Team4;
		
		private Dictionary<RoomObjectID, TeamConfig> all;
		public Dictionary<RoomObjectID, TeamConfig> All
		{
			get 
			{
				// Built once, so reassigning Team1 to Team4 after the first read is not reflected
				// in the lookup.
				if ( all == null ) 
				{
					all = new Dictionary<RoomObjectID, TeamConfig>();
					all.Add(RoomObjectID.Team1, Team1);
					all.Add(RoomObjectID.Team2, Team2);
					all.Add(RoomObjectID.Team3, Team3);
					all.Add(RoomObjectID.Team4, Team4);
				}
				
				return all;
			}
		}
	}
	
	[Serializable]
	public class TeamConfig 
	{
		public Material Material;
	}
}
