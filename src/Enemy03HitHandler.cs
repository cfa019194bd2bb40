/*
 * Forwards every hit on this collider to the Enemy03 found in its parents and returns that enemy's
 * fatal flag.
 */
using UnityEngine;

namespace Oblerio
{
    public class Enemy03HitHandler : MonoBehaviour, IHitHandler
    {
        private Enemy03 enemy;

        private void Start()
        {
            this.enemy = GetComponentInParent<Enemy03>();
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction,
            Vector3 point, int amount)
        {
            return this.enemy.ApplyHit(source_id, source_type, source, direction, point, amount);
        }
    }
}
