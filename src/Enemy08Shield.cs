/*
 * Absorbs every hit, playing a random shield sound at the hit point and reporting it as not fatal.
 */
using UnityEngine;

namespace Oblerio
{
    public class Enemy08Shield : MonoBehaviour, IHitHandler
    {
        public string[] ShieldHits;
        
        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
        {
            SoundManager.PlayRandom(point, ShieldHits);
            return false;
        }
    }
}
