/*
 * Routes network messages to scene objects and holds back work until the client is connected. Once
 * the ClientManager exists, Awake takes its Connection and subscribes to receive and disconnect.
 * It then runs the queued ready callbacks at once or waits for connect. Each incoming message
 * starts with an object UID that selects a registered NetworkObject, whose handler for the message
 * type reads the rest. A disconnect reloads the scene, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
public class RoomManager : MonoBehaviour
{
	private List<Action> ClientReadyCallbacks = new List<Action>();
	protected Dictionary<int, NetworkObject> NetworkObjects = new Dictionary<int, NetworkObject>();

	[HideInInspector]
	public Connection Connection;

	public void OnClientReady( Action callback )
	{
		// Before a connection exists, or while it is down, callbacks are queued; otherwise they
		// run immediately.
		if( this.Connection == null || !this.Connection.IsConnected )
		{
			this.ClientReadyCallbacks.Add( callback );
		}
		else
		{
			callback.Invoke();
		}
	}
	private void CallClientReadyCallbacks()
	{
		foreach( var callback in this.ClientReadyCallbacks )
		{
			callback.Invoke();
		}
		// Cleared after running, so a later connect does not run them again.
		this.ClientReadyCallbacks.Clear();
	}

	private void Awake()
	{
		ClientManagerSpawner.OnClientManagerSpawn( manager =>
		{
			this.Connection = manager.Connection;
			this.Connection.OnReceive += this.Connection_OnReceive;
			this.Connection.OnDisconnect += this.Connection_OnDisconnect;

			if( this.Connection.IsConnected )
			{
				this.CallClientReadyCallbacks();
			}
			else
			{
				// Subscribed only while not yet connected; removing it in OnDestroy does nothing
				// if it was never added.
				this.Connection.OnConnect += this.Connection_OnConnect;
			}
		} );
	}

	private void OnDestroy()
	{
		if( this.Connection == null )
		{
			return;
		}
		this.Connection.OnConnect -= this.Connection_OnConnect;
		this.Connection.OnReceive -= this.Connection_OnReceive;
		this.Connection.OnDisconnect -= this.Connection_OnDisconnect;
		this.Connection = null;
	}

	private void Connection_OnConnect()
	{
		this.CallClientReadyCallbacks();
	}

	private void Connection_OnReceive( NetworkMessageType type, NetworkReader reader, int channel_id, byte[] data )
	{
		// The UID is read first, so the handler's reader starts at the message body.
		var uid = reader.ReadInt32();
		if( this.NetworkObjects.ContainsKey( uid ) )
		{
			var obj = this.NetworkObjects[uid];
			var handlers = obj.MessageHandlers;
			if( handlers.ContainsKey( type ) )
			{
				// Handlers get null in place of PlayerInfo.
				handlers[type]( null, type, reader );
			}
			else
			{
				Debug.Log( "NetworkObject don't have handler: (" + uid + ") " + type );
			}
		}
		else if( type != NetworkMessageType.PlayerPosition && type != NetworkMessageType.BoxPosition )
		{
			Debug.Log( "NetworkObject not found: (" + uid + ") " + type );
		}
	}

	private void Connection_OnDisconnect()
	{
		Game.ReloadScene();
	}

	public void AddNetworkObject( NetworkObject obj )
	{
		// If a UID is already registered, the first object keeps the slot and the new one is not
		// added.
		if( !this.NetworkObjects.ContainsKey( obj.UID ) )
		{
			this.NetworkObjects.Add( obj.UID, obj );
		}
	}
	public void RemoveNetworkObject( NetworkObject obj )
	{
		if( this.NetworkObjects.ContainsKey( obj.UID ) )
		{
			this.NetworkObjects.Remove( obj.UID );
		}
	}
}
}
