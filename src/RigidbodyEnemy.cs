/*
 * Enemy that also caches its own Rigidbody after the base Start has run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
	public class RigidbodyEnemy : Enemy {

		[HideInInspector]
		public Rigidbody Rigidbody;

		protected override void Start () {
			base.Start ();
			Rigidbody = GetComponent<Rigidbody>();
		}
	}
}
