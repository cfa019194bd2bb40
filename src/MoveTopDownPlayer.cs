/*
 * Moves the player rigidbody across the ground plane from the horizontal and vertical axes,
 * relative to the direction the camera faces.
 */
using UnityEngine;


namespace Oblerio
{
	public class MoveTopDownPlayer : MonoBehaviour
	{
		[HideInInspector]
		public Rigidbody Rigidbody;
		public Transform CameraDirection;

		public float Speed = 1f;

		// ------------------------------------------------------------------------
		// Use this for initialization
		// ------------------------------------------------------------------------
		void Start()
		{
			Rigidbody = GetComponent<Rigidbody>();
		}

		// ------------------------------------------------------------------------
		// FixedUpdate
		// ------------------------------------------------------------------------
		void FixedUpdate()
		{
			Vector2 input = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			if (input.magnitude > 1f)
			{
				// Caps diagonal input, so (1, 1) becomes about (0.71, 0.71) instead of having
				// length 1.41.
				input.Normalize();
			}

			float angle = Vector3.Angle(CameraDirection.forward, Vector3.down);

			Vector3 cam_forward_vector = CameraDirection.forward;
			// When the camera looks almost straight down its forward has almost no flat part, so
			// its up vector serves as screen-forward instead; when it looks almost straight up,
			// the opposite of up is used.
			if (angle < 10f)
			{
				cam_forward_vector = CameraDirection.up;
			}
			else if (angle > 170f)
			{
				cam_forward_vector = -CameraDirection.up;
			}

			Vector3 forward_vector = new Vector3(cam_forward_vector.x, 0f, cam_forward_vector.z).normalized;
			Vector3 right_vector = new Vector3(CameraDirection.right.x, 0f, CameraDirection.right.z).normalized;

			Vector3 move_vector = forward_vector * input.y * Speed * GameTime.Delta + right_vector * input.x * Speed * GameTime.Delta;

			// Reaches the target flat velocity in one step, leaving vertical velocity to physics.
			Vector3 velocityChange = (move_vector - Rigidbody.velocity);
			velocityChange.y = 0f;
			Rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
		}
	} // class MoveTopDownPlayer
} // namespace Oblerio
