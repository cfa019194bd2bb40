/*
 * Answers hits by pushing its rigidbody at the hit point with an impulse equal to the hit
 * direction vector, unless the body is kinematic; it returns false for every hit.
 */
using UnityEngine;

namespace Oblerio
{
	public class PhysicsBox : MonoBehaviour, IHitHandler
	{
		private Rigidbody rigidbody;

		void Awake()
		{
			rigidbody = GetComponent<Rigidbody>();
		}

		public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			if (rigidbody.isKinematic)
				return false;

			rigidbody.AddForceAtPosition(direction, point, ForceMode.Impulse);
			return false;
		}
	}
}
