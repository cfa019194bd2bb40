/*
 * Routes hits on the body collider to the parent Enemy08, ignoring source and type, and flashes
 * the local hit marker only for hits that do not kill.
 */
using UnityEngine;

namespace Oblerio
{
    public class Enemy08Body : MonoBehaviour, IHitHandler
    {
        private Enemy08 enemy;
        private EnemyHitMarker hit_marker;

        private void Start()
        {
            this.enemy = GetComponentInParent<Enemy08>();
            this.hit_marker = GetComponent<EnemyHitMarker>();
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
        {
            var is_dead = this.enemy.ApplyHit(amount);
            
            if (!is_dead)
            {
                this.hit_marker.Hit();
                return false;
            }
            
            return true;
        }
    }
}
