/*
 * Capture-the-flag session that builds a grid of platforms and links them to remote input. Start
 * builds LevelSize.x by LevelSize.y platforms, each keyed by a string ID. It also registers click,
 * hold and release handlers that look up a platform by that ID and flip it or change its material.
 * When the local player enters or leaves a platform, its ID goes to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public class SecondScreenGameSession : CaptureTheFlagGameSession
{
	public GameObject PlatformPrefab;
	public Transform PlatformsRoot;
	public Vector2 LevelSize;

	private Dictionary<string, SecondScreenPlatform> platforms = new Dictionary<string, SecondScreenPlatform>();

	public override GameMode Mode { get { return GameMode.SecondScreen1; } }



	protected override void Start()
	{
		base.Start();
		
		this.CreatePlatforms();

		this.net.AddMessageHandler( NetworkMessageType.ClickPlatform, this.OnClickPlatform );
		this.net.AddMessageHandler( NetworkMessageType.HoldPlatform, this.OnHoldPlatform );
		this.net.AddMessageHandler( NetworkMessageType.ReleasePlatform, this.OnReleasePlatform );
	}

	private void CreatePlatforms()
	{
		// Builds a format of zeros as wide as the largest column index; LevelSize.x 12 gives "00",
		// so column 3 becomes "03".
		var x_digits = new string( '0', ( ( int )this.LevelSize.x - 1 ).ToString().Length );
		for( var y = 0f; y < this.LevelSize.y; y++ )
		{
			for( var x = 0f; x < this.LevelSize.x; x++ )
			{
				var go = Instantiate( this.PlatformPrefab );
				go.transform.SetParent( this.PlatformsRoot );
				// Centres the grid on the world origin at 10 units per cell; with a 4 by 4 grid,
				// column 0 sits at -15 and column 3 at 15.
				go.transform.position = new Vector3( x - this.LevelSize.x / 2 + 0.5f, 0, y - this.LevelSize.y / 2 + 0.5f ) * 10;

				var platform = go.GetComponent<SecondScreenPlatform>();
				// The ID is the padded column plus an unpadded row counted from the far edge; in a
				// 4 by 4 grid, x 3 at loop y 0 gives "3" and row 3, so "33".
				platform.id = x.ToString( x_digits ) + (this.LevelSize.y - y - 1).ToString();
				platform.x = ( int )x;
				platform.y = ( int )(this.LevelSize.y - y - 1);
				go.name = platform.id;
				this.platforms.Add( platform.id, platform );
			}
		}
	}



	public void PlayerEnterPlatform( SecondScreenPlatform platform, bool is_enter )
	{
		Debug.Log( "PlayerEnterPlatform: " + is_enter + " | " + platform.x + ":" + platform.y );

		var writer = this.net.InitWriter( NetworkMessageType.EnterPlatform );
		// Message body: the enter flag, then the platform ID.
		writer.Write( is_enter );
		writer.Write( platform.id );
		this.net.SendReliable( writer );
	}



	private void OnClickPlatform( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var id = reader.ReadString();
		Debug.Log( "OnClickPlatform: " + id );
		// Unknown IDs are ignored.
		if( this.platforms.ContainsKey( id ) )
		{
			this.platforms[id].Flip();
		}
	}
	private void OnHoldPlatform( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var id = reader.ReadString();
		Debug.Log( "OnHoldPlatform: " + id );
		if( this.platforms.ContainsKey( id ) )
		{
			this.platforms[id].Hold();
		}
	}
	private void OnReleasePlatform( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var id = reader.ReadString();
		Debug.Log( "OnReleasePlatform: " + id );
		if( this.platforms.ContainsKey( id ) )
		{
			this.platforms[id].Release();
		}
	}
}
}
