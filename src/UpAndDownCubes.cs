/*
 * Cubes that stand still until StartMove (called when a KillThemAllQuest is won), then bob up and
 * down around where they stood: Height is the distance either way, and Speed advances the sine
 * phase in radians per second.
 */
using UnityEngine;

namespace Oblerio
{
	public class UpAndDownCubes : MonoBehaviour
	{
		public float Height = 1f;
		public float Speed = 3f;

		private Vector3 start_pos;
		private float move_time;
		private bool moving;

		public void StartMove()
		{
			if (moving)
				return;
			moving = true;
			move_time = 0f;
			start_pos = transform.position;
		}

		void Update()
		{
			if (!moving)
				return;
			move_time += Time.deltaTime;
			transform.position = start_pos + Vector3.up * (Mathf.Sin(move_time * Speed) * Height);
		}
	}
}
