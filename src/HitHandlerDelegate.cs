/*
 * Delegate matching the parameters and bool result of IHitHandler.ApplyHit.
 */
using UnityEngine;

namespace Oblerio
{
    public delegate bool HitHandlerDelegate(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount);
}
