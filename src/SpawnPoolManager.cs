/*
 * Ensures a PoolManager exists by reusing any found in the scene. Otherwise it instantiates Prefab
 * at the origin, then reports the manager through Spawned.
 */
using UnityEngine;

namespace Oblerio
{
	public class SpawnPoolManager : PrefabSpawner<PoolManager>
	{
		public GameObject Prefab;

		void Awake()
		{
			var instance = FindObjectOfType<PoolManager>();
			if (instance == null)
			{
				var obj = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
				// Keeps the prefab's name instead of the name Instantiate gives the copy.
				obj.name = Prefab.name;
				instance = obj.GetComponent<PoolManager>();
			}

			Spawned(instance);
		}
	}
}
