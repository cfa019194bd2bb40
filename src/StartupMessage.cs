/*
 * Two seconds after start, writes a waiting-for-players message to the HUD log and destroys its
 * own GameObject on the next frame.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class StartupMessage : MonoBehaviour
	{
		public Transform CameraDirection;
		public Transform PlayerDirection;

		public Vector3 Position;
		public Vector3 Rotation;
		public float Distance = 2;
		public int Timeout = 7;
		public float PositionLerp = 10;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(2);
			HudLogCanvas.Write("Waiting for other players");

			yield return null;
			Destroy(gameObject);
		}

		void Update()
		{
		}
	}
}
