/*
 * Base class for spawners that record the spawned object and run callbacks waiting for it. OnSpawn
 * calls back at once if an object is already stored, otherwise it queues the callback. Spawned
 * stores the object, runs the queue and then clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
	public class PrefabSpawner<T> : MonoBehaviour
	{
		protected T spawned_object;
		private List<Action<T>> OnSpawnCallbacks = new List<Action<T>>();

		protected void Spawned(T obj)
		{
			spawned_object = obj;

			foreach (Action<T> callback in OnSpawnCallbacks)
				callback(obj);

			OnSpawnCallbacks.Clear();
		}

		public void OnSpawn(Action<T> callback)
		{
			if (spawned_object != null)
				callback(spawned_object);
			else
				OnSpawnCallbacks.Add(callback);
		}
	}
}
