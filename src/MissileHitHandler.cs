/*
 * Lets player shots destroy a missile: the first player-shot hit calls Explode on the parent
 * Missile and disables this handler, so later hits return false.
 */
using UnityEngine;

namespace Oblerio
{
	public class MissileHitHandler : MonoBehaviour , IHitHandler {
		public bool ApplyHit( int source_id , HitSourceType source_type , Vector3 source , Vector3 direction , Vector3 point , int amount )
		{
			if( !enabled ){ return false; }
			if( source_type != HitSourceType.PlayerShoot ){ return false; }

			var m = GetComponentInParent<Missile>();
			m.Explode();

			enabled = false;

			return true;
		}
	}	
}
