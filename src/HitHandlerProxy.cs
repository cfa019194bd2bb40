/*
 * Hands each hit to the attached OnHit handler and returns its result; with no handler it returns
 * false.
 */
using UnityEngine;

namespace Oblerio
{
	public class HitHandlerProxy : MonoBehaviour, IHitHandler {

		public event HitHandlerDelegate OnHit;

		public bool ApplyHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			if(OnHit != null) return OnHit(source_id, source_type, source, direction, point, amount);
			return false;
		}
	}
	
}
