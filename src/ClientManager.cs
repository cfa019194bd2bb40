/*
 * Keeps one client object alive across scene loads and, after each load while connected, reliably
 * sends the server the new active scene's name. The static State holds client, room and team
 * identifiers that outlive scene changes.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Oblerio
{
public class ClientManager : MonoBehaviour
{
	public Connection Connection;
	public static ClientState State = new ClientState();

	private void Awake()
	{
		GameObject.DontDestroyOnLoad( this.gameObject );
	}
	
	private void OnLevelWasLoaded()
	{
		if( this.Connection.IsConnected )
		{
			var writer = WritersPool.Get( NetworkMessageType.SceneLoaded );
			writer.Write( SceneManager.GetActiveScene().name );
			this.Connection.Server.Send( this.Connection.Socket.ReliableChannelID, writer.Release() );
		}
	}

	public class ClientState
	{
		/// <summary>
		/// -1 means no ID has been assigned yet.
		/// </summary>
		public int ClientID = -1;
		public int RoomID = -1;
		public RoomObjectID TeamID;
		public bool IsChangeRoomScene;
	}
}
}
