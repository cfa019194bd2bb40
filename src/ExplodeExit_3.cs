/*
 * When OnSignal is called, shrinks each listed rigidbody by 10%, hands it to physics with gravity
 * and blasts it outward from this object's position, then deactivates this object.
 */
using UnityEngine;

namespace Oblerio
{
	public class ExplodeExit_3 : MonoBehaviour
	{
		public Rigidbody[] Parts;
		public float Power = 1000;
		public float Radius = 30;

		public void OnSignal()
		{
			foreach (Rigidbody rb in Parts)
			{
				rb.transform.localScale *= 0.9f;
				
				rb.isKinematic = false;
				rb.useGravity = true;
				
				// The final 3 is the upward modifier, which lifts the apparent explosion point so
				// the parts fly upward.
				rb.AddExplosionForce(Power, transform.position, Radius, 3);
			}

			gameObject.SetActive(false);
		}
	}
}
