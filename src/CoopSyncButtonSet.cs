/*
 * Reports which button is pressed to the co-op session. Entering a button's trigger sends its
 * index in Buttons, and leaving any button sends -1.
 */
using UnityEngine;

namespace Oblerio
{
public class CoopSyncButtonSet : MonoBehaviour
{
	public CoopSyncButton[] Buttons;
	private CoopGameSession session;


	
	private void Start()
	{
		this.session = FindObjectOfType<CoopGameSession>();
		foreach( var button in this.Buttons )
		{
			button.Trigger.OnEnter += this.Trigger_OnEnter;
			button.Trigger.OnExit += this.Trigger_OnExit;
		}
	}

	private void Trigger_OnEnter( TriggerProxy trigger, GameObject obj )
	{
		for( var i = 0; i < this.Buttons.Length; i++ )
		{
			// Triggers are matched by reference, and the first match wins.
			if( this.Buttons[i].Trigger == trigger )
			{
				this.session.SyncButton( i );
				break;
			}
		}
	}
	private void Trigger_OnExit( TriggerProxy trigger, GameObject obj )
	{
		this.session.SyncButton( -1 );
	}
}
}
