/*
 * Shows a team choice screen after joining a room. The player aims at world-space buttons, which a
 * raycast finds each physics step and highlights white, and clicks to join Team1 or Team2 or to
 * spectate. If nothing is picked, a 7-second countdown joins the smaller team automatically; the
 * pause menu stops it, and unpausing restarts it. Leaving spectate shows the screen again, moves
 * the camera back to where it spawned, and then restarts the countdown.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using UnityEngine.UI;

namespace Oblerio
{
	public class TeamSelectCanvas : MonoBehaviour 
	{
		private Canvas canvas;
		private PlayerCamera camera;
		
		public LayerMask ButtonsLayerMask;
		private TeamSelectButton active_button;
		
		private PlayerInputAction click_action;
		
		private PlayersManager players;
		private SpectateManager spectate;
		private Vector3 original_camera_pos;
		
		public Text AutoSelectText;
		/// <summary>
		/// The label's original text; each # in it is replaced by the seconds left.
		/// </summary>
		private string auto_select_text_template;
		private Coroutine auto_select_coroutine;
		
		private PauseMenu pause;
		
		private void Start ()
		{
			click_action = PlayerInput.GetAction("Click");
			spectate = GameObject.FindObjectOfType<SpectateManager>();
			FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);
			
			canvas = GetComponent<Canvas>();
			canvas.enabled = false;
			
			players = FindObjectOfType<PlayersManager>();
			players.OnJoinedToRoom += OnJoinedToRoom;
			
			auto_select_text_template = AutoSelectText.text;
			
			pause = FindObjectOfType<PauseMenu>();
			pause.OnStateChanged += Pause_OnStateChanged;
		}
		
		private void Pause_OnStateChanged (bool in_pause)
		{
			if ( in_pause ) 
			{
				// Pausing stops the countdown, and unpausing restarts it from the full 7 seconds,
				// but only while the screen is visible.
				StopAutoSelectTimer();
			}
			else if ( canvas.enabled )
			{
				StartAutoSelectTimer();
			}
		}
		
		private void OnCameraSpawn (PlayerCamera cam)
		{
			camera = cam;
			original_camera_pos = cam.transform.position;
		}
		
		private void OnJoinedToRoom ()
		{
			canvas.enabled = true;
			StartAutoSelectTimer();
		}
		
		private void StartAutoSelectTimer ()
		{
			// Stopping first keeps only one countdown running at a time.
			StopAutoSelectTimer();
			auto_select_coroutine = StartCoroutine(AutoSelectTimer());
		}
		
		private void StopAutoSelectTimer ()
		{
			if ( auto_select_coroutine != null ) 
				StopCoroutine(auto_select_coroutine);
			
			auto_select_coroutine = null;

		}
		
		private IEnumerator AutoSelectTimer ()
		{
			WaitForSeconds wait = new WaitForSeconds(1f);
			// Shows 7 down to 1, one second each, so the auto-join happens about 7 seconds after
			// the start.
			int timer = 7;
			while (timer > 0)
			{
				AutoSelectText.text = auto_select_text_template.Replace("#", timer.ToString());
				yield return wait;
				timer -= 1;
			}
			
			players.AutoJoinTeam();
			auto_select_coroutine = null;
			canvas.enabled = false;
		}
		
		private void Update ()
		{
			if ( !canvas.enabled )
				return;
			
			// A click acts only when a button is highlighted.
			if ( click_action != null && click_action.WasPressed )
			{
				OnClick();
			}

			
			if ( !spectate.enabled ) 
			{
				// While not spectating, the camera eases toward its spawn position each frame.
				// Unscaled time keeps it moving even at a zero time scale.
				camera.transform.position = Vector3.Lerp(camera.transform.position, original_camera_pos, Time.unscaledDeltaTime * 2f);
			}
		}
		
		private void OnClick ()
		{
			if ( active_button != null )
			{
				StopAutoSelectTimer();
				
				// Any button whose TeamID is neither Team1 nor Team2 means spectate.
				if ( active_button.TeamID == RoomObjectID.Team1 || active_button.TeamID == RoomObjectID.Team2 )
				{
					players.JoinTeam(active_button.TeamID);
				}
				else
				{
					Spectate();
				}
				
				canvas.enabled = false;
			}
		}
		
		private void FixedUpdate ()
		{
			if ( !canvas.enabled )
				return;

			RaycastHit hit;
			// A 300-unit ray runs from the camera's Position along its Direction and is limited to
			// ButtonsLayerMask; any collider it hits must carry a TeamSelectButton.
			bool is_hit_button = Physics.Raycast(camera.Position.position, camera.Direction.forward, out hit, 300f, ButtonsLayerMask);
			if ( is_hit_button ) 
			{
				TeamSelectButton new_button = hit.collider.GetComponent<TeamSelectButton>();
				// The previous highlight returns to black when the aim moves to another button.
				if ( active_button != null && active_button != new_button ) 
 				{
					active_button.Text.color = Color.black;
				}
				
				active_button = new_button;
				active_button.Text.color = Color.white;
			}
			else if ( active_button != null) 
			{
				active_button.Text.color = Color.black;
				active_button = null;
			}
		}
		
		private void Spectate ()
		{
			spectate.Activate(SpectateOff);
		}
		
		private void SpectateOff ()
		{
			canvas.enabled = true;
			
			StartCoroutine(ReturnCameraToStartPosition());
		}
		
		private IEnumerator ReturnCameraToStartPosition ()
		{
			Vector3 source_pos = camera.transform.position;
			Vector3 target_pos = original_camera_pos;

			// t grows by twice the unscaled frame time, so the move takes about half a second. The
			// loop may stop just short of the target, and Update's easing closes the remaining
			// gap.
			for (float t = 0; t < 1f; )
			{
				camera.transform.position = Vector3.Lerp(source_pos, target_pos, t);
				yield return null;
				
				t += Time.unscaledDeltaTime * 2f;
			}
			
			StartAutoSelectTimer();
		}
	}
}
