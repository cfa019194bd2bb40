/*
 * A grid platform that tells the session when the local player steps on or off it, and that reacts
 * to remote commands. Hold and Release swap its first material, and Flip turns it 180 degrees
 * about its forward axis. Only one flip runs at a time, and the collider is off while it turns.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
public class SecondScreenPlatform : MonoBehaviour
{
	public TriggerProxy Trigger;
	public float FlipSpeed;
	public Collider Collider;
	public MeshRenderer Model;
	public Material HoldMaterial;
	public Material ReleaseMaterial;

	private SecondScreenGameSession session;
	private Coroutine flip_coroutine;
	[HideInInspector]
	public int x;
	[HideInInspector]
	public int y;
	[HideInInspector]
	public string id;



	private void Start()
	{
		this.session = FindObjectOfType<SecondScreenGameSession>();
		this.SetStateMaterial( this.ReleaseMaterial );
		this.Trigger.OnEnter += this.Trigger_OnEnter;
		this.Trigger.OnExit += this.Trigger_OnExit;
	}

	private void Trigger_OnEnter( TriggerProxy trigger, GameObject player_go )
	{
		session.PlayerEnterPlatform( this, true );
	}
	private void Trigger_OnExit( TriggerProxy trigger, GameObject player_go )
	{
		session.PlayerEnterPlatform( this, false );
	}

	private void SetStateMaterial( Material mat )
	{
		// sharedMaterials returns a copy, so the edited array has to be assigned back.
		var mats = this.Model.sharedMaterials;
		mats[0] = mat;
		this.Model.sharedMaterials = mats;
	}
	public void Hold()
	{
		this.SetStateMaterial( this.HoldMaterial );
	}
	public void Release()
	{
		this.SetStateMaterial( this.ReleaseMaterial );
	}

	public void Flip()
	{
		if( this.flip_coroutine != null )
		{
			// Calls made during a running flip are ignored.
			return;
		}

		this.flip_coroutine = this.StartCoroutine( this.flip() );
	}
	private IEnumerator flip()
	{
		var start_rot = this.transform.rotation;
		// Rotates once to find the end rotation, then restores the start so the turn can be
		// animated.
		this.transform.RotateAround( this.transform.position, this.transform.forward, 180 );
		var end_rot = this.transform.rotation;
		this.transform.rotation = start_rot;

		this.Collider.enabled = false;
		// Progress goes from 0 to 1 at FlipSpeed per second, so FlipSpeed 2 takes about half a
		// second; with FlipSpeed 0 the loop never ends.
		for( var i = 0f; i < 1; i += Time.deltaTime * this.FlipSpeed )
		{
			this.transform.rotation = Quaternion.Lerp( start_rot, end_rot, i );
			yield return null;
		}

		// Snaps to the exact end rotation, since the last step stops short of 1.
		this.transform.rotation = end_rot;
		this.Collider.enabled = true;
		this.flip_coroutine = null;
	}
}
}
