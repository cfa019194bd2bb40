/*
 * A bullet that gets one impulse when Puch is called and then, each physics step, a constant
 * steering force of ForceScale toward the target point Puch stored.
 */
using UnityEngine;

namespace  Oblerio
{
	public class Enemy15Bullet : PhysicsBullet {
		private Vector3 target;
		public float ForceScale;

		public void Puch(Vector3 force,Vector3 target)
		{
			this.target = target;
			rigidbody.AddForce( force , ForceMode.Impulse );
		}

		protected override void FixedUpdate()
		{
			var dir = target - transform.position;
			rigidbody.AddForce( dir.normalized * ForceScale );
		}
	}	
}
