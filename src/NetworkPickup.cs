/*
 * A pickup whose network registration follows its active life. Awake stops the NetworkObject from
 * registering itself, Activate registers it with the manager, and Release unregisters it before
 * the base release. Touching a player plays the pickup sound and picks it up.
 */
using UnityEngine;

namespace Oblerio
{
[RequireComponent(typeof( NetworkObject ))]
public class NetworkPickup : BasePickup
{
	[HideInInspector]
	public NetworkObject net;

	protected virtual void Awake()
	{
		this.net = this.GetComponent<NetworkObject>();
		this.net.SkipAddNetworkObject = true;
	}

	public override void Activate()
	{
		base.Activate();
		if( this.net.manager != null )
		{
			this.net.manager.AddNetworkObject( this.net );
		}
	}
	public override void Release()
	{
		// Errors while unregistering are logged so that base.Release still runs.
		try
		{
			if( this.net != null && this.net.manager != null )
			{
				this.net.manager.RemoveNetworkObject( this.net );
			}
		}
		catch( System.Exception exc )
		{
			Debug.LogError( "[NetworkPickup.Release()] " + this.gameObject.name + " - " + exc.ToString() + " - " + exc.StackTrace );
		}
		
		base.Release();
	}

	protected override void ColliderWithPlayer( GameObject other )
	{
		SoundManager.Play( this.SoundName, this.transform.position );
		this.Pickup();
	}
}
}
