/*
 * Pooled set of trail renderers for the dodge effect: activating sets each trail's time to
 * TrailsTime, and releasing sets it to zero before handing over to base.Release.
 */
using UnityEngine;
namespace Oblerio
{
    public class DodgeTrails : PoolItem {
        public float TrailsTime;
        public TrailRenderer[] Trails;

        public override void Activate() {
            base.Activate();
            
            for (int i = 0; i < Trails.Length; i++) {
                Trails[i].time = TrailsTime;
            }
        }
        
        public override void Release() {
            for (int i = 0; i < Trails.Length; i++) {
                Trails[i].time = 0;
            }
            base.Release();
        }
    }
}
