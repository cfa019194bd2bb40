/*
 * Any collider entering, with no tag check, turns each listed object by RotateVector in Euler
 * degrees.
 */
using UnityEngine;


namespace Oblerio
{
	public class RotateOnTrigger : MonoBehaviour
	{
		public Transform[]	ObjectsToRotate;
		public Vector3		RotateVector;

		void OnTriggerEnter(Collider other)
		{
			foreach (Transform obj in ObjectsToRotate)
			{
				obj.Rotate(RotateVector);
			}
		}
	} // class RotateOnTrigger
} // namespace Oblerio
