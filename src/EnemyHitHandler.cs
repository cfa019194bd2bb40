/*
 * Forwards every hit on this object to the first IHitHandler found from its parent upward, so
 * child colliders share the enemy's hit handling; the search starts at the parent, so it never
 * finds this forwarder itself.
 */
using UnityEngine;

namespace Oblerio
{

	public class EnemyHitHandler : MonoBehaviour, IHitHandler
	{
		IHitHandler enemy;

		private void Awake () {
			enemy = transform.parent.GetComponentInParent<IHitHandler>();
		}

		public bool ApplyHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			return enemy.ApplyHit(source_id, source_type, source, direction, point, amount);
		}
	}
	
}
