/*
 * Drives this client's room membership. Once the room manager reports the client ready, it
 * requests to join the session's game mode. On the join reply it picks a team (fixed, automatic
 * after a delay, or chosen later through JoinTeam), spawns the local body and announces it with a
 * PlayerSpawn message. Incoming PlayerSpawn and DisconnectRemote messages add and remove remote
 * players in Players and create or destroy their bodies. Events let other components react to
 * joining, to the local spawn, and to remote spawns and disconnects. Room and team IDs persist in
 * ClientManager.State between calls.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Oblerio
{
	public class PlayersManager : NetworkComponent
	{
		[HideInInspector]
		public RoomManager Manager;
		[HideInInspector]
		public LocalPlayer LocalPlayer;
		[HideInInspector]
		public MultiplayerGameSession Session;
		
		public PlayersDictionary Players = new PlayersDictionary();

		public bool TeamBased;
		public bool AutoSelectTeam;

		public GameObject RemotePlayerPrefab;

		public event Action OnJoinedToRoom;
		public event Action OnLocalPlayerSpawn;
		public event Action<PlayerInfo> OnRemotePlayerSpawn;
		public event Action<PlayerInfo> OnRemotePlayerDisconnect;

		protected virtual void Start ()
		{
			Session = GetComponent<MultiplayerGameSession>();
			
			Manager = net.manager;
			// Registers OnClientReady as the callback that starts the join request.
			Manager.OnClientReady(OnClientReady);

			// Subscribes once; the handler unsubscribes itself on the first scene change.
			Game.OnChangeScene += Game_OnChangeScene;

			net.AddMessageHandler(NetworkMessageType.JoinRoom, OnJoinRoom);
			net.AddMessageHandler(NetworkMessageType.PlayerSpawn, OnPlayerSpawn);

			net.AddMessageHandler(NetworkMessageType.DisconnectRemote, OnDisconnectRemote);
		}
		
		void Game_OnChangeScene ()
		{
			Game.OnChangeScene -= Game_OnChangeScene;

			// On leaving the scene, the server is told the client left the room. When the change
			// is a room switch, no message is sent, and the flag is consumed and reset instead.
			if ( !ClientManager.State.IsChangeRoomScene ) 
			{
				NetworkWriter writer = net.InitWriter(NetworkMessageType.LeaveRoom);
				net.SendReliable(writer);
			}
			else
			{
				ClientManager.State.IsChangeRoomScene = false;
			}
		}
		
		void OnClientReady ()
		{
			JoinRoom(Session.Mode);
		}
		
		public void JoinRoom (GameMode type)
		{
			// Payload order is game mode byte, room ID, then team ID from saved state, and the
			// receiver must read them in this order.
			NetworkWriter writer = net.InitWriter(NetworkMessageType.JoinRoom);
			writer.Write(type);
			writer.Write(ClientManager.State.RoomID);
			writer.Write(ClientManager.State.TeamID);

			net.SendReliable(writer);
		}
		
		void OnJoinRoom (PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			// The reply is handled only while no local body exists, so a repeated join reply after
			// spawning is ignored; team_id is read only to be logged.
			if ( LocalPlayer == null ) 
			{
				int room_id = reader.ReadInt32();
				int team_id = reader.ReadInt32();

				ClientManager.State.RoomID = room_id;
				
				Debug.Log("OnJoinRoom: " + room_id + " | " + team_id);
				
				if ( OnJoinedToRoom != null )
					OnJoinedToRoom();
				
				// Non-team modes spawn at once into Team1. Team modes with AutoSelectTeam call
				// AutoJoinTeam by name through Invoke after 2 seconds, so renaming that method
				// breaks this. Otherwise nothing spawns until JoinTeam is called from elsewhere.
				if ( !TeamBased ) 
				{
					JoinTeam(RoomObjectID.Team1);
				}
				else if ( AutoSelectTeam )
				{
					Invoke("AutoJoinTeam", 2f);
				}
			}
		}
		
		/// <summary>
		/// Counts remote players per team, treating any team other than Team1 as Team2, and joins
		/// the smaller team, with ties going to Team1. Example: 3 on Team1 and 2 on Team2 gives
		/// Team2; 2 and 2 gives Team1. Every remote player needs a body with a TeamPlayer component
		/// here.
		/// </summary>
		public void AutoJoinTeam ()
		{
			int team1_count = 0;
			int team2_count = 0;

			foreach (var remote in Players.Values) 
			{
				TeamPlayer remote_team = remote.PlayerBody.GetComponent<TeamPlayer>();
				if ( remote_team.TeamID == RoomObjectID.Team1 )
					team1_count += 1;
				else 
					team2_count += 1;
			}
			
			Debug.Log("AutoJoinTeam | Team1: " + team1_count + " Team2: " + team2_count);

			if ( team1_count > team2_count ) 
				JoinTeam(RoomObjectID.Team2);
			else
				JoinTeam(RoomObjectID.Team1);
		}
		
		public void JoinTeam (RoomObjectID team_id)
		{
			// The body gets the connection's client ID as its network UID before anything is sent,
			// because that UID is the first field of the spawn message.
			LocalPlayer = PlayerBodySpawn.Spawn();
			LocalPlayer.net.UID = Manager.Connection.ClientID;
			
			
			// The team is stored and coloured only in team modes, but team_id is sent either way.
			if ( TeamBased )
			{
				ClientManager.State.TeamID = team_id;
				
				LocalPlayer.Team.TeamID = ClientManager.State.TeamID;
				ApplyTeamColor(LocalPlayer.GetComponent<TeamPlayer>(), ClientManager.State.TeamID);
			}
			
			if ( OnLocalPlayerSpawn != null )
				OnLocalPlayerSpawn();
			
			// The PlayerSpawn payload is UID, position, then team ID.
			NetworkWriter writer = net.InitWriter(NetworkMessageType.PlayerSpawn);
			writer.Write(LocalPlayer.net.UID);
			writer.Write(LocalPlayer.transform.position);
			writer.Write(team_id);

			net.SendReliable(writer);
			
			PoolManager.Pool("PlayerSpawnFX", LocalPlayer.transform.position, Quaternion.identity);
			
			Debug.Log("OnJoinGame: " + LocalPlayer.net.UID);
		}
		
		/// <summary>
		/// Team IDs with no entry in the teams config keep their current material.
		/// </summary>
		private void ApplyTeamColor(TeamPlayer team_player, RoomObjectID team_id)
		{
			var teams = GameConfig.Data.Teams.All;
			if ( teams.ContainsKey(team_id) )
			{
				var team_config = teams[team_id];
				team_player.SetTeamMaterial(team_config.Material);
			}
		}

		/// <summary>
		/// Reads fields in a fixed order: player ID, name, body UID, position, Y angle and grounded
		/// flag.
		/// </summary>
		private void OnPlayerSpawn (PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			int id = reader.ReadInt32();
			string username = reader.ReadString();
			int uid = reader.ReadInt32();
			Vector3 pos = reader.ReadVector3();
			float angle = reader.ReadSingle();
			bool grounded = reader.ReadBoolean();

			PoolManager.Pool("PlayerSpawnFX", pos, Quaternion.identity);

			PlayerInfo remote_player = new PlayerInfo();
			remote_player.ID = id;
			remote_player.Name = username;

			// Dictionary.Add throws if this player ID is already present, so a duplicate spawn
			// stops here before any body is created.
			Players.Add(remote_player.ID, remote_player);

			GameObject obj = Instantiate(RemotePlayerPrefab);
			RemotePlayerMove move = obj.GetComponent<RemotePlayerMove>();
			move.net.UID = uid;
			move.transform.position = pos;
			// Only yaw is restored: the body is rotated about the vertical axis by the received
			// angle in degrees.
			move.transform.rotation = Quaternion.Euler(0f, angle, 0f);
			move.IsGrounded = grounded;
			
			remote_player.PlayerBody = move.net;
			RemotePlayer remote = obj.GetComponent<RemotePlayer>();
			remote.PlayerInfo = remote_player;
			remote.NameText.text = username;
			
			// The team ID is the last field and is read only in team modes, so both sides must
			// agree on TeamBased.
			if ( TeamBased ) 
			{
				TeamPlayer team_player = remote_player.PlayerBody.GetComponent<TeamPlayer>();
				team_player.TeamID = reader.ReadRoomObjectID();

				ApplyTeamColor(remote_player.PlayerBody.GetComponent<TeamPlayer>(), team_player.TeamID);
				
				Debug.Log("OnPlayerSpawn: " + team_player.TeamID);
			}
			
			if ( OnRemotePlayerSpawn != null ) 
				OnRemotePlayerSpawn(remote_player);
			
			Debug.Log("Remote: " + remote_player.ID + " | " + remote_player.Name + " | " + uid);
		}
		
		private void OnDisconnectRemote (PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			int id = reader.ReadInt32();

			// An unknown ID is only logged, so a duplicate or late disconnect leaves state
			// unchanged.
			if ( Players.ContainsKey(id) )
			{
				PlayerInfo remote_player = Players[id];
				Players.Remove(id);

				// Unity defers Destroy to the end of the frame, so OnRemotePlayerDisconnect
				// handlers can still reach the body's components.
				if ( remote_player.PlayerBody != null )
					Destroy(remote_player.PlayerBody.gameObject);

				if ( OnRemotePlayerDisconnect != null )
					OnRemotePlayerDisconnect(remote_player);

				Debug.Log("OnDisconnectRemote: (" + id + ") " + remote_player.Name);
			}
			else 
			{
				Debug.Log("OnDisconnectRemote: (" + id + ") PLAYER NOT FOUND");
			}
		}

		public class PlayersDictionary : Dictionary<int, PlayerInfo>
		{
			/// <summary>
			/// Returns the player at a position in the dictionary's enumeration order, which is not
			/// tied to IDs, or null when out of range. Example: with 3 players, index 2 gives the
			/// third one enumerated, and index 3 or any negative index gives null.
			/// </summary>
			public PlayerInfo GetPlayer (int index)
			{
				if ( index >= Count || Count == 0 )
					return null;

				int i = 0;
				foreach (var p in Values) 
				{
					if ( i == index) 
						return p;
					i += 1;
				}

				return null;
			}
		}
	}
}
