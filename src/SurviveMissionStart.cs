/*
 * Waits for the first pickup from the AmmoPickupSpawner on the same object. Then it activates each
 * listed object, skipping null entries, and deactivates its own object.
 */
using UnityEngine;

namespace Oblerio
{
    public class SurviveMissionStart : MonoBehaviour
    {
        public GameObject[] ActivateGameObjects;

        void Start()
        {
            var cmp = GetComponent<AmmoPickupSpawner>();
            cmp.OnPickuped += HandleOnPickuped;
        }

        private void HandleOnPickuped(PickupSpawner spawner)
        {
            // The handler is unsubscribed, so the activation runs only once.
            spawner.OnPickuped -= HandleOnPickuped;

            foreach (var go in ActivateGameObjects)
            {
                if (go != null)
                {
                    go.SetActive(true);
                }
            }

            gameObject.SetActive(false);
        }
    }
}
