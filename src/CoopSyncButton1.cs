/*
 * Slides an object between its start position and that position plus PressOffset as objects enter
 * or leave a trigger. Entering waits one second and then slides down, while leaving slides back up
 * at once. state is the 0 to 1 blend between the two positions, and each event stops the running
 * animation so the next one resumes from the current state.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
public class CoopSyncButton1 : MonoBehaviour
{
	public TriggerProxy Trigger;
	public Vector3 PressOffset;

	private Vector3 UpPos;
	private Vector3 DownPos;
	private Coroutine coroutine;
	private float state;



	private void Start()
	{
		this.UpPos = this.transform.position;
		this.DownPos = this.transform.position + this.PressOffset;

		this.Trigger.OnEnter += this.Trigger_OnEnter;
		this.Trigger.OnExit += this.Trigger_OnExit;
	}

	private void Trigger_OnEnter( TriggerProxy trigger, GameObject obj )
	{
		if( this.coroutine != null )
		{
			this.StopCoroutine( this.coroutine );
		}
		this.coroutine = this.StartCoroutine( this.AnimateCoroutine( true, 1 ) );
	}
	private void Trigger_OnExit( TriggerProxy trigger, GameObject obj )
	{
		if( this.coroutine != null )
		{
			this.StopCoroutine( this.coroutine );
		}
		this.coroutine = this.StartCoroutine( this.AnimateCoroutine( false, 0 ) );
	}
	private IEnumerator AnimateCoroutine( bool pause, float target_state )
	{
		if( pause )
		{
			yield return new WaitForSeconds( 1 );
		}

		// state moves one unit per second, so a full travel takes about one second.
		var down = target_state > this.state;
		while( down ? this.state < target_state : this.state > target_state )
		{
			this.transform.position = Vector3.Lerp( this.UpPos, this.DownPos, this.state );

			if( down )
			{
				this.state += Time.deltaTime;
			}
			else
			{
				this.state -= Time.deltaTime;
			}

			yield return null;
		}
		
		// Snaps to the target and sets the position again, because inside the loop the position is
		// set before state steps and lags one frame.
		this.state = target_state;
		this.transform.position = Vector3.Lerp( this.UpPos, this.DownPos, this.state );
		this.coroutine = null;
	}
}
}
