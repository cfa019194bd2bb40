/*
 * Wires a networked match into the base game session. Start registers handlers for session start,
 * remote deaths, results, scene loads, room scene changes and kicks, and a local death is
 * broadcast before the base handling runs. Match start and results reach other components through
 * the OnMatchStart and OnMatchResult events. The MultiplayerRestartSequence on the same object
 * does the respawning and the end-of-match effects. Subclasses override OnResultMessage to decode
 * their mode's result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public class MultiplayerGameSession : GameSession
{
	public event System.Action OnMatchStart;

	public event System.Action<MatchResultInfo> OnMatchResult;

	[HideInInspector]
	public MultiplayerRestartSequence RestartSequence;

	[HideInInspector]
	public PlayersManager Players;

	public virtual GameMode Mode { get { return GameMode.None; } }



	protected override void Awake()
	{
		base.Awake();
		this.Players = this.GetComponent<PlayersManager>();
		// Reuses a restart sequence already on this object, or adds one.
		this.RestartSequence = this.GetComponent<MultiplayerRestartSequence>() ?? this.gameObject.AddComponent<MultiplayerRestartSequence>();
	}

	protected virtual void Start()
	{
		this.net.AddMessageHandler( NetworkMessageType.GameSessionStart, this.OnGameSessionStart );
		this.net.AddMessageHandler( NetworkMessageType.PlayerDead, this.OnRemotePlayerDead );
		this.net.AddMessageHandler( NetworkMessageType.GameSessionResult, this.OnResultMessage );
		this.net.AddMessageHandler( NetworkMessageType.LoadScene, this.OnLoadScene );
		this.net.AddMessageHandler( NetworkMessageType.ChangeRoomScene, this.OnChangeRoomScene );
		this.net.AddMessageHandler( NetworkMessageType.ClientKick, this.OnClientKick );
	}

	protected override void OnPlayerDead( LocalPlayer player, int source_id )
	{
		var writer = this.net.InitWriter( NetworkMessageType.PlayerDead );
		// Sends this client's ID and a point one unit above the player, which OnRemotePlayerDead
		// on other clients reads back in the same order.
		writer.Write( this.net.manager.Connection.ClientID );
		writer.Write( player.transform.position + Vector3.up );
		this.net.SendReliable( writer );

		base.OnPlayerDead( player, source_id );
	}

	protected virtual void OnRemotePlayerDead( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var player_id = reader.ReadInt32();
		var pos = reader.ReadVector3();

		// A death for an unknown player ID is only logged.
		if( this.Players.Players.ContainsKey( player_id ) )
		{
			var player = this.Players.Players[player_id];
			// Hides the remote body and spawns the death effect at the position that was sent.
			player.PlayerBody.gameObject.SetActive( false );

			this.InstantiatePlayerDeathPrefab( pos, Quaternion.identity );
		}
		else
		{
			Debug.Log( "PlayerDead: (player not found) " + player_id + " | " + pos );
		}
	}

	protected virtual void OnResultMessage( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{

	}

	protected virtual void OnClientKick( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		Debug.Log( "OnClientKick" );
		// Any kick message returns this client to the main menu.
		Game.ChangeScene( "MainMenu" );
	}

	protected virtual void OnMatchResultExec( MatchResultInfo result )
	{
		if( this.OnMatchResult != null )
		{
			this.OnMatchResult.Invoke( result );
		}
	}

	protected virtual void OnLoadScene( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var scene_name = reader.ReadString();
		// An empty or null name reloads the current scene instead of switching.
		if( string.IsNullOrEmpty( scene_name ) )
		{
			Game.ReloadScene();
		}
		else
		{
			Game.ChangeScene( scene_name );
		}
	}

	protected virtual void OnChangeRoomScene( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var game_mode = reader.ReadGameMode();
		var mode = GameModeInfo.All[game_mode];
		Debug.Log( "OnChangeRoomScene: " + game_mode );
		this.StartCoroutine( this.ChangeRoomScene( mode.Scene ) );
	}
	private IEnumerator ChangeRoomScene( string scene_name )
	{
		// Waits two seconds before switching. The flag lives in the static ClientManager.State, so
		// it is still set after the new scene loads.
		yield return new WaitForSeconds( 2 );
		ClientManager.State.IsChangeRoomScene = true;
		Game.ChangeScene( scene_name );
	}

	protected virtual void OnGameSessionStart( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		Debug.Log( "GameSessionStart" );
		// Respawns and resets the local player before OnMatchStart listeners run.
		this.RestartSequence.StartMatch();
		if( this.OnMatchStart != null )
		{
			this.OnMatchStart.Invoke();
		}
	}
}
}
