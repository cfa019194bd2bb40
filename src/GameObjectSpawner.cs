/*
 * On Awake, loads the prefab named ResourceName from Resources, instantiates it at this object's
 * position and rotation, and hands the result to Spawned.
 */
using UnityEngine;

namespace Oblerio {
    public class GameObjectSpawner : PrefabSpawner<GameObject> {
        public string ResourceName;

        private void Awake () {
            GameObject prefab = Resources.Load<GameObject>(ResourceName);
            GameObject spawned = Instantiate(prefab, transform.position, transform.rotation);
            Spawned(spawned);
        }

    }

}
