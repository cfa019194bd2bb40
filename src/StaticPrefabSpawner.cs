/*
 * On Awake, reuses any existing object of type T in the scene, or else instantiates Prefab at the
 * origin. It reports the result through Spawned so that queued callbacks run.
 */
using UnityEngine;

namespace Oblerio
{
	public class StaticPrefabSpawner<T>  : PrefabSpawner<T> where T : UnityEngine.Object
	{
		public GameObject Prefab;

		void Awake()
		{
			T find = FindObjectOfType<T>();
			if (find == null)
			{
				find = Spawn();
			}

			Spawned(find);
		}

		protected virtual T Spawn()
		{
			GameObject obj = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
			obj.name = Prefab.name;

			// Returns null if the prefab has no T component.
			return obj.GetComponent<T>();
		}
	}
}
