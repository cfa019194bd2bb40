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
				var prefab = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
				prefab.name = Prefab.name;
				instance = prefab.GetComponent<PoolManager>();
			}

			Spawned(instance);
		}
	}
}
