/*
 * Receiver of a hit given source, direction, point and an integer amount; returns a bool.
 */
using UnityEngine;

namespace Oblerio
{
    public interface IHitHandler
    {
        bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount);
    }
}
