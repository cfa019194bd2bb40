/*
 * Spawns a prefab loaded from Resources by path and reports the component of type T on the new
 * instance. The loaded prefab is cached in a static field, and each closed generic type has its
 * own copy of that field. Static helpers find the spawner in the scene to spawn or to register
 * callbacks.
 */
using System;
using UnityEngine;

namespace Oblerio
{
	public class ResourceSpawner<T> : PrefabSpawner<T> where T : UnityEngine.Object
	{
		protected string Resource;
		protected bool UseTransforms;

		private static GameObject Prefab;

		protected virtual T Spawn()
		{
			// Loads only once; later calls from any spawner of the same T reuse the cached prefab,
			// even if their Resource differs.
			if (ResourceSpawner<T>.Prefab == null)
				ResourceSpawner<T>.Prefab = Resources.Load<GameObject>(Resource);

			if (ResourceSpawner<T>.Prefab != null)
			{
				// Without UseTransforms the object is placed at the origin with no rotation.
				GameObject obj = Instantiate(ResourceSpawner<T>.Prefab, UseTransforms ? transform.position : Vector3.zero, UseTransforms ? transform.rotation : Quaternion.identity);
				obj.name = ResourceSpawner<T>.Prefab.name;

				// Is null if the prefab has no T component, and Spawned still runs with that null.
				T result = obj.GetComponent<T>();
				Spawned(result);

				return result;
			}

			// Returns null when nothing loads from the resource path.
			return null;
		}

		public static void OnSpawned(Action<T> callback)
		{
			// Finds an active object of ResourceSpawner<T> or any subclass of it.
			UnityEngine.Object obj = FindObjectOfType(typeof(ResourceSpawner<T>));
			if (obj != null)
			{
				(obj as ResourceSpawner<T>).OnSpawn(callback);
			}
			else
				Debug.LogError("ResourceSpawner.OnSpawned: Spawner object not found");
		}

		public static T SpawnResource()
		{
			UnityEngine.Object obj = FindObjectOfType(typeof(ResourceSpawner<T>));
			if (obj != null)
			{
				return (obj as ResourceSpawner<T>).Spawn();
			}
			else
				Debug.LogError("ResourceSpawner.OnSpawned: Spawner object not found");

			return null;
		}
	}
}
