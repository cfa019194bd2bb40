/*
 * Starts and ends matches for the MultiplayerGameSession on the same object, which Awake looks up.
 * Starting respawns, resets and shows the local player. Stopping runs a coroutine that removes the
 * local player and then hides each remote player with a death effect.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
public class MultiplayerRestartSequence : MonoBehaviour
{
	[HideInInspector]
	public MultiplayerGameSession Session;

	private void Awake()
	{
		this.Session = this.GetComponent<MultiplayerGameSession>();
	}



	public void StartMatch()
	{
		this.Session.SpawnManager.Respawn( this.Session.Player.transform );
		this.Session.StateManager.ResetState( this.Session.Player );
		this.Session.Player.ShowBody();
	}
	public void StopMatch()
	{
		this.StartCoroutine( this.stop_match() );
	}
	protected virtual IEnumerator stop_match()
	{
		var local_player = FindObjectOfType<LocalPlayer>();
		if( local_player != null )
		{
			// A respawn in progress is stopped instead of hiding the body and spawning a death
			// effect.
			if( this.Session.RespawnSequence.IsRuning )
			{
				this.Session.RespawnSequence.Stop();
			}
			else
			{
				local_player.HideBody();
				this.Session.InstantiatePlayerDeathPrefab( local_player.transform.position, Quaternion.identity );
			}
		}

		// One wait object is reused, so remote players vanish 0.1 seconds apart; three players
		// take about 0.3 seconds.
		var wait1 = new WaitForSeconds( 0.1f );
		foreach( var remote_player in this.Session.Players.Players )
		{
			remote_player.Value.PlayerBody.gameObject.SetActive( false );
			this.Session.InstantiatePlayerDeathPrefab( remote_player.Value.PlayerBody.transform.position, Quaternion.identity );
			yield return wait1;
		}
	}
}
}
