/*
 * Instantiates Prefab as a child with zero local position, unit scale and identity rotation in
 * Start, then reports it through Spawned.
 */
using UnityEngine;

namespace Oblerio
{
    public class SpawnVolumeSettings : PrefabSpawner<GameObject>
    {
        public GameObject Prefab;

        void Start ()
        {
            var v = Instantiate(Prefab);

            v.transform.SetParent(transform);
            v.transform.localPosition = Vector3.zero;
            v.transform.localScale = Vector3.one;
            v.transform.localRotation = Quaternion.identity;

            Spawned(v);
        }

    }
}
