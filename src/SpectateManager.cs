/*
 * Lets the local user cycle the camera through remote players. Activate hides the aim and enables
 * the AlignSpectatorCamera component on the chosen player's body. The click action or Space moves
 * to the next player in PlayersManager.Players. The back action turns spectating off and runs the
 * callback given to Activate. While spectating, a remote spawn picks a target if none is watched,
 * and losing the watched player moves on to the next.
 */
using System;
using UnityEngine;
using Rewired;

namespace Oblerio
{
	public class SpectateManager : MonoBehaviour 
	{
		private PlayerInputAction change_player_action, back_action;
		private PlayersManager players;
		private int player_index;
		
		private AlignSpectatorCamera aligner;
		private Action DisableCallback;
		private PlayerCamera camera;
		
		private void Awake ()
		{
			players = GetComponent<PlayersManager>();
			// Subscribing in Awake means spawns raised before Start are still seen.
			players.OnRemotePlayerSpawn += Players_OnRemotePlayerSpawn;
			players.OnRemotePlayerDisconnect += Players_OnRemotePlayerDisconnect;
			
			FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);
		}
		
		private void Start ()
		{
			change_player_action = PlayerInput.GetAction("Click");
			back_action = PlayerInput.GetAction("Back");
		}
		
		private void OnCameraSpawn (PlayerCamera cam)
		{
			camera = cam;
		}
		
		/// <summary>
		/// Needs the camera spawn callback to have run first, since camera is used directly.
		/// </summary>
		public void Activate (Action DisableCallback)
		{
			enabled = true;
			camera.Aim.gameObject.SetActive(false);
			this.DisableCallback = DisableCallback;
			
			ChangePlayer();
		}
		
		private void Deactivate ()
		{
			enabled = false;
			camera.Aim.gameObject.SetActive(true);
			
			if ( aligner != null ) 
			{
				aligner.enabled = false;
				aligner = null;
			}
			
			if ( DisableCallback != null ) 
			{
				DisableCallback();
				// The callback is cleared after one use, so each Activate gets at most one call
				// back.
				DisableCallback = null;
			}
		}
		
		private void Update ()
		{
			if ( change_player_action.WasPressed || Input.GetKeyDown(KeyCode.Space) ) 
			{
				ChangePlayer();
			}
			
			if ( back_action.WasPressed ) 
			{
				Deactivate();
			}
		}
		
		private void ChangePlayer ()
		{
			if ( aligner != null ) 
			{
				aligner.enabled = false;
				aligner = null;
			}
			
			// The index is incremented before use and wraps to 0 past the last player. Example:
			// with 3 players, index 2 becomes 3 and wraps to 0. With 0 or 1 player, it always ends
			// at 0.
			player_index += 1;
			
			if ( player_index >= players.Players.Count )
				player_index = 0;
			
			Debug.Log("[Spectate] ChangePlayer: players count - " + players.Players.Count);
			
			PlayerInfo pi = players.Players.GetPlayer(player_index);
			
			// With no remote players, GetPlayer returns null and nothing is watched until a spawn
			// arrives.
			if ( pi != null ) 
			{
				aligner = pi.PlayerBody.GetComponent<AlignSpectatorCamera>();
				aligner.enabled = true;
				
				Debug.Log("[Spectate] Selected player: " + pi.Name);
			}
			else 
			{
				Debug.Log("[Spectate] ChangePlayer: player == null");
			}
		}
		
		private void Players_OnRemotePlayerSpawn (PlayerInfo player)
		{
			if ( enabled && aligner == null ) {
				ChangePlayer();
				return;
			}
		}
		
		private void Players_OnRemotePlayerDisconnect (PlayerInfo player)
		{
			// Compares the leaving body's aligner with the watched one, so the view moves on only
			// when the watched player leaves.
			AlignSpectatorCamera aligner = player.PlayerBody.GetComponent<AlignSpectatorCamera>();
			if ( aligner == this.aligner ) 
				ChangePlayer();
		}
	}
}
