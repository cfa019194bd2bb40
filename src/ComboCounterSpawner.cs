/*
 * Instantiates the combo counter prefab in Awake only when the scene has no KillComboCounter, so
 * an existing counter is kept rather than joined by a second.
 */
using UnityEngine;

namespace Oblerio {
    public class ComboCounterSpawner : MonoBehaviour
    {
        public GameObject Prefab;

        void Awake () {
            var counter = FindObjectOfType<KillComboCounter>();
            if (counter == null) {
                Instantiate(Prefab);
            }
        }
    }
}
