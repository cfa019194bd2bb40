/*
 * Holds movement direction, movement target and facing direction vectors, with no behavior.
 */
using UnityEngine;

namespace Oblerio
{

	public class MovementMotor : MonoBehaviour
	{
		[HideInInspector]
		public Vector3 movementDirection;
		[HideInInspector]
		public Vector3 movementTarget;
		[HideInInspector]
		public Vector3 facingDirection;
	}
	
}
