/*
 * Swings a shield piece between its starting closed rotation and an open rotation 45 degrees off
 * on two axes, either animated or at once.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class Jumper01Shield : MonoBehaviour {
		private Quaternion closed_rot;
		private Quaternion open_rot;

		void Start()
		{
			closed_rot = transform.localRotation;
			// Rotate is used only to compute open_rot, and the closed rotation is put back right
			// after.
			transform.Rotate( -45f , -45f , 0f );
			open_rot = transform.localRotation;

			transform.localRotation = closed_rot;
		}

		public void Open()
		{
			StartCoroutine(Animate(closed_rot,open_rot));
		}

		public void Close()
		{
			StartCoroutine(Animate(open_rot,closed_rot));
		}

		public void CloseNow()
		{
			transform.localRotation = closed_rot;
		}

		IEnumerator Animate(Quaternion from , Quaternion to)
		{
			// Each step advances by five times the frame time, so a swing takes about 0.2 seconds;
			// the final assignment lands exactly on the target, which the loop stops short of.
			for( float i = 0f ; i<1f ; i+=Time.deltaTime*5f )
			{
				transform.localRotation = Quaternion.Lerp( from , to , i );
				yield return null;
			}

			transform.localRotation = to;
		}
	}	
}
