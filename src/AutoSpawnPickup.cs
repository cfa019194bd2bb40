/*
 * Drives a PickupSpawner on the same object. The first spawn happens after Delay seconds, or at
 * once when Delay is zero or less, and each pickup triggers a respawn Interval seconds later.
 */
using UnityEngine;

namespace Oblerio {
    public class AutoSpawnPickup : MonoBehaviour {
        public float Delay;
        public float Interval;

        private PickupSpawner spawner;

        private void Start () {
            spawner = GetComponent<PickupSpawner>();
            spawner.OnPickuped += OnPickuped;

            if (Delay > 0f) spawner.Invoke("Spawn", Delay);
            else spawner.Spawn();
        }

        private void OnPickuped (PickupSpawner spawner) {
            // Invoke calls Spawn by name, so the spawner subclass's override runs.
            spawner.Invoke("Spawn", Interval);
        }

    }

}
