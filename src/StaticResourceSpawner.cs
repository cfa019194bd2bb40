/*
 * On Awake, uses an existing object of type T if one is found, otherwise spawns one from
 * Resources, and reports it through Spawned.
 */
using UnityEngine;

namespace Oblerio
{
	public class StaticResourceSpawner<T> : ResourceSpawner<T> where T : UnityEngine.Object
	{
		protected virtual void Awake()
		{
			T find = FindObjectOfType<T>();

			if (find == null)
			{
				find = Spawn();
			}

			Spawned(find);
		}
	}
}
