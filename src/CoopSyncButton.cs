/*
 * Ramps a particle system's start lifetime while objects stand on a trigger. The first object to
 * enter ramps it toward the lifetime authored on the particle system, and the last to leave ramps
 * it back to DefaultLifetime. A count of objects inside decides when to switch, and each switch
 * stops the running ramp first.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
public class CoopSyncButton : MonoBehaviour
{
	public float DefaultLifetime;
	public TriggerProxy Trigger;
	public ParticleSystem Particles;

	private Coroutine coroutine;
	private int count;
	private float lifetime;


	
	private void Start()
	{
		// Saves the authored lifetime as the pressed target before overwriting it with the idle
		// value.
		lifetime = this.Particles.startLifetime;
		this.Particles.startLifetime = this.DefaultLifetime;

		this.Trigger.OnEnter += this.Trigger_OnEnter;
		this.Trigger.OnExit += this.Trigger_OnExit;
	}

	private void Trigger_OnEnter( TriggerProxy trigger, GameObject obj )
	{
		this.count++;
		if( this.count == 1 )
		{
			if( this.coroutine != null )
			{
				this.StopCoroutine( this.coroutine );
			}
			this.coroutine = this.StartCoroutine( this.animate( this.lifetime ) );
		}
	}
	private void Trigger_OnExit( TriggerProxy trigger, GameObject obj )
	{
		this.count--;
		if( this.count < 1 )
		{
			if( this.coroutine != null )
			{
				this.StopCoroutine( this.coroutine );
			}
			this.coroutine = this.StartCoroutine( this.animate( this.DefaultLifetime ) );
		}
	}
	private IEnumerator animate( float target_lifetime )
	{
		var up = target_lifetime > this.Particles.startLifetime;
		while( up ? this.Particles.startLifetime < target_lifetime : this.Particles.startLifetime > target_lifetime )
		{
			if( up == true )
			{
				// Changes by 10 units per second, so going from 1 to 5 takes about 0.4 seconds.
				this.Particles.startLifetime += Time.deltaTime * 10;
			}
			else
			{
				this.Particles.startLifetime -= Time.deltaTime * 10;
			}

			yield return null;
		}

		// Snaps to the exact target, since the last step usually overshoots it.
		this.Particles.startLifetime = target_lifetime;
		this.coroutine = null;
	}
}
}
