/*
 * Destructible object with integer health. Each hit subtracts its amount. The hit that brings
 * health to zero or below spawns ExplosionPrefab at this pose, destroys the object and returns
 * true.
 */
using UnityEngine;
namespace Oblerio
{
	public class Explosive : MonoBehaviour, IHitHandler {
		[SerializeField]
		GameObject ExplosionPrefab;
		[SerializeField]
		int Health = 5;
		
		public virtual bool ApplyHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			if(Health <= 0) return false;
			Health -= amount;
			if(Health <= 0) {
				Explode();
				Destroy(gameObject);
				return true;
			}
			return false;
		}

		void Explode () {		
			GameObject explosion = Instantiate(ExplosionPrefab, transform.position, transform.rotation);
		}		
	}
}
