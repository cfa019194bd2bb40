/*
 * Passes hits on this collider object to the Enemy07 found in its parents at Start, and returns
 * that enemy's result unchanged.
 */
using UnityEngine;

namespace Oblerio {
    public class Enemy07HitHandler : MonoBehaviour, IHitHandler {

        private Enemy07 enemy;

        private void Start () {
            enemy = GetComponentInParent<Enemy07>();
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount) {
            return enemy.ApplyHit(source_id, source_type, source, direction, point, amount);
        }
    
    }

}
