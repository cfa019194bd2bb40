/*
 * Pooled life pickup that only carries the amount its spawner sets.
 */
using UnityEngine;

namespace Oblerio {
    public class LifePickup : BasePickup {
        public int Count;

        private void Start () {

        }
    }

}
