/*
 * Pooled health pickup that only carries the amount its spawner sets.
 */
using UnityEngine;

namespace Oblerio {
    public class HealthPickup : BasePickup {
        public int Count;

        private void Start () {

        }

    }

}
