/*
 * Lets the player aim at 3D menu buttons by gaze. Every 0.1 s a ray from the spawned camera's
 * direction focuses the first enabled MenuButton it hits. The camera then eases sideways toward
 * the hit point, and the Click action clicks the focused button. Nothing runs until CameraSpawn
 * reports a camera.
 */
using UnityEngine;
using InControl;

namespace Oblerio
{
	public class AlignMenuCamera : MonoBehaviour
	{
		[HideInInspector]
		public Transform CameraPosition;
		[HideInInspector]
		public Transform CameraDirection;

		[HideInInspector]
		public CameraSpawn CameraSpawn;

		public Transform MenuRoot;
		public bool AlignEnabled = true;
		public float Distance = 5f;
		public float Speed  = 1f;

		MenuButton active_button;
		PlayerInputAction click_action;

		float cast_timer = 0f;

		/// <summary>
		/// Only x and y follow the gaze; z keeps the spawned camera's depth, or -15 until a camera
		/// spawns.
		/// </summary>
		Vector3 target_pos = new Vector3(0,0,-15f);

		void Start()
		{
			click_action = PlayerInput.GetAction("Click");

			if(CameraSpawn != null)
				CameraSpawn.OnSpawn(OnCameraSpawn);
			else
				FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);

			if(MenuRoot == null)
				MenuRoot = transform;
		}

		void OnCameraSpawn(PlayerCamera camera)
		{
			CameraPosition = camera.Position;
			CameraDirection = camera.Direction;
			target_pos = CameraPosition.localPosition;
		}

		void Update()
		{
			if(CameraPosition == null)
				return;

			cast_button();
			update_position();
			handle_click();
		}

		void cast_button()
		{
			if(cast_timer > 0f)
			{
				// Uses unscaled time, so focus still updates while the game is paused.
				cast_timer -= Time.unscaledDeltaTime;
				return;
			}
			cast_timer = 0.1f;

			// cast button
			RaycastHit hit;
			if(Physics.Raycast(CameraDirection.position, CameraDirection.forward, out hit))
			{
				var buttons = hit.collider.GetComponents<MenuButton>();

				var local_point = MenuRoot.InverseTransformPoint(hit.point);
				target_pos.x = local_point.x;
				target_pos.y = local_point.y;
				
				// A hit on a collider that has no enabled MenuButton leaves the current focus as
				// it is.
				foreach(var button in buttons)
				{
					if(!button.enabled)
						continue;

					if(active_button != null && active_button != button)
					{
						active_button.Unfocus();
					}

					if(button != null && button != active_button)
					{
						button.Focus();
					}

					active_button = button;

					break;
				}
			}
			else
			{
				if(active_button != null)
				{
					active_button.Unfocus();
					active_button = null;
				}
			}
		}

		void update_position()
		{
			if(!AlignEnabled)
				return;

			var v = target_pos - CameraPosition.localPosition;
			// Moves a fixed share of the remaining gap each frame, so the camera slows as it nears
			// the target: with Speed 1 and a 0.02 s frame, a 2-unit gap closes by 0.04.
			CameraPosition.localPosition += v * Speed * Time.unscaledDeltaTime;
		}

		void handle_click()
		{
			if(click_action != null && click_action.WasPressed)
			{
				if(active_button != null)
				{
					active_button.Click();
				}
				else
				{
					Debug.Log("[AlignMenuCamera] active_button == null");
				}
			}
		}
	}
}
