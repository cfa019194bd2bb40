/*
 * Pooled explosion that plays its sound when activated. It then hurts every IHitHandler on
 * colliders within Radius that it can see directly, with damage falling off as Damage divided by
 * distance; a Radius of 0 only plays the sound.
 */
using UnityEngine;

namespace Oblerio
{
	public class Explosion : AutoReleasePoolItem {

		public string SoundName;
		public float Radius = 5.0F;
		public float Power = 10.0F;
		public float Damage = 10.0f;

		public override void Activate () {
			base.Activate();
			SoundManager.Play(SoundName, transform.position);

			if(Radius == 0) {
				return;
			}

			RaycastHit hit;
			
			Collider[] colliders = Physics.OverlapSphere(transform.position, Radius);
			foreach(var collider in colliders) {
				if(collider.gameObject == gameObject) continue;

				var health = collider.GetComponents<IHitHandler>();
				if(health.Length == 0) continue;

				var direction = (collider.transform.position - transform.position);
				var isBlocked = Physics.Raycast(transform.position, direction, out hit);
				// The ray toward the collider's center must hit that same collider first; anything
				// in between blocks the damage.
				if(!isBlocked || hit.collider != collider) continue;
				
				// final damage
				var distance = Vector3.Distance(collider.transform.position, transform.position);
				// e.g. Damage 10 at distance 4 gives 2.5, passed on as 2 after the int cast; at
				// distance 0.5 it gives 20, and at exactly 0 full Damage is used.
				var dmg = distance > 0 ? Damage / distance : Damage;
				foreach(var h in health)
					h.ApplyHit(0, HitSourceType.Explosion, transform.position, direction, collider.transform.position, (int)dmg);
			}
		}
	}
}
