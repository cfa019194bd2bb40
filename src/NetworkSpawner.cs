/*
 * Mirrors server-spawned pickups on this client. A SpawnObject message takes an item of PrefabName
 * from the pool, tags it with the server's UID and tracks it in Items. When the local player picks
 * one up, a PickupRequest with its UID goes to the server, and a PickupCommit or PickupReject
 * reply releases the tracked item. Disabling the component releases all tracked items. Subclasses
 * supply the prefab name and object type and can extend commit handling.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Oblerio
{
public class NetworkSpawner<T> : NetworkComponent where T : NetworkPickup
{
	public string SpawnSound;
	protected LocalPlayer local_player;
	protected RoomManager room;

	/// <summary>
	/// Tracked items keyed by network UID; an item is removed from here before it is released.
	/// </summary>
	protected Dictionary<int, T> Items = new Dictionary<int, T>();



	protected virtual RoomObjectType ObjectType { get { return RoomObjectType.None; } }
	protected virtual string PrefabName { get { return string.Empty; } }



	protected virtual void Start()
	{
		this.room = FindObjectOfType<RoomManager>();
		this.net.AddMessageHandler( NetworkMessageType.SpawnObject, this.OnRemoteSpawn );
		this.net.AddMessageHandler( NetworkMessageType.PickupCommit, this.OnPickupCommit );
		this.net.AddMessageHandler( NetworkMessageType.PickupReject, this.OnPickupReject );
		PlayerBodySpawn.OnLocalPlayerSpawn( this.OnLocalPlayerSpawn );
	}

	protected virtual void OnLocalPlayerSpawn( LocalPlayer player )
	{
		this.local_player = player;
	}

	protected virtual void OnDisable()
	{
		this.ReleaseItems();
	}



	protected virtual void ReleaseItems()
	{
		// Copies the values first, because ReleaseObject removes entries from Items and a
		// dictionary cannot change while it is enumerated.
		var items = new T[this.Items.Count];
		this.Items.Values.CopyTo( items, 0 );
		foreach( var item in items )
		{
			this.ReleaseObject( item );
		}
	}
	protected virtual void ReleaseObject( T item )
	{
		if( this.Items.ContainsKey( item.net.UID ) )
		{
			this.Items.Remove( item.net.UID );
		}
		item.OnPickuped -= this.OnPickuped;
		item.Release();
	}
	protected virtual void OnPickuped( BasePickup pickup )
	{
		// Unsubscribes at once, so a second pickup event for the same item sends no second
		// request.
		pickup.OnPickuped -= this.OnPickuped;
		var writer = this.net.InitWriter( NetworkMessageType.PickupRequest );
		writer.Write( ( pickup as NetworkPickup ).net.UID );
		this.net.SendReliable( writer );
	}



	protected virtual T SpawnObject( int uid, Vector3 pos, Vector3 rot )
	{
		var item = PoolManager.Pool( this.PrefabName ).GetComponent<T>();

		item.OnPickuped += this.OnPickuped;
		// The UID is set before Activate, which registers the object with the network manager.
		item.net.UID = uid;
		item.Activate( pos, Quaternion.Euler( rot ) );
		// Add throws if the UID is already tracked, as with a repeated spawn message for a live
		// item.
		this.Items.Add( item.net.UID, item );
		SoundManager.Play( this.SpawnSound, this.transform.position );

		// Boxes also get the spawn pose as their remote target.
		var net_box = item.GetComponent<NetworkPhysicsBox>();
		if( net_box != null )
		{
			net_box.SetRemoteState( pos, rot );
		}

		return item;
	}

	protected virtual void OnRemoteSpawn( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		// Message layout is the UID, then position and Euler rotation as two Vector3 values. The
		// second overload lets subclasses reuse the rest once the UID is read.
		var uid = reader.ReadInt32();
		this.OnRemoteSpawn( pi, type, reader, uid );
	}
	protected virtual void OnRemoteSpawn( PlayerInfo pi, NetworkMessageType type, NetworkReader reader, int object_uid )
	{
		var pos = reader.ReadVector3();
		var rot = reader.ReadVector3();

		Debug.Log( "OnRemoteSpawn: " + this.gameObject.name + " |" + object_uid + " | " + pos + " | " + rot );
		this.SpawnObject( object_uid, pos, rot );
	}

	protected virtual void OnPickupCommit( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var item_uid = reader.ReadInt32();
		this.OnPickupCommit( pi, type, reader, item_uid );
	}
	protected virtual void OnPickupCommit( PlayerInfo pi, NetworkMessageType type, NetworkReader reader, int item_uid )
	{
		// Unknown UIDs are ignored, such as an item that was already released.
		if( this.Items.ContainsKey( item_uid ) )
		{
			var item = this.Items[item_uid];
			this.ReleaseObject( item );
		}
	}
	protected virtual void OnPickupReject( PlayerInfo pi, NetworkMessageType type, NetworkReader reader )
	{
		var item_uid = reader.ReadInt32();
		if( this.Items.ContainsKey( item_uid ) )
		{
			var item = this.Items[item_uid];
			this.ReleaseObject( item );
			// On reject the item is released and its pickup sound plays at its position.
			SoundManager.Play( item.SoundName, item.transform.position );
		}
	}
}
}
