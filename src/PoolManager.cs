/*
 * PoolManager reuses instantiated prefabs. It is a persistent singleton that keeps one ObjectPool
 * per Resources path. Pool(name) returns the first inactive PoolItem or instantiates a new one
 * under the manager, but it does not activate it; the overloads taking a position call Activate.
 * All pooled items are released on every scene change.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Oblerio
{
	/// <summary>
	/// Releases itself Timeout seconds after each activation.
	/// </summary>
	public class AutoReleasePoolItem : PoolItem
	{
		public float Timeout;

		public override void Activate()
		{
			base.Activate();
			AutoRelease(Timeout);
		}
	}

	public class AutoReleaseSoundPoolItem : PoolItem
	{
		AudioSource audio;

		void Awake()
		{
			audio = GetComponent<AudioSource>();
			// Falls back to a child AudioSource when the root object has none.
			if (audio == null)
				audio = GetComponentInChildren<AudioSource>();
		}

		public override void Activate()
		{
			base.Activate();
			// Release is timed to the clip length in seconds. Without an AudioSource the item
			// releases after 0.1 s.
			if (audio != null)
			{
				audio.Play();
				AutoRelease(audio.clip.length);
			}
			else
				AutoRelease(0.1f);
		}
	}

	public class PoolManager : MonoBehaviour
	{
		public static PoolManager Instance;

		Dictionary<string, ObjectPool> Pools;

		void Awake()
		{
			// A later duplicate destroys itself, so only the first manager and its pools exist.
			if (Instance != null)
			{
				Destroy(gameObject);
				return;
			}

			Instance = this;
			DontDestroyOnLoad(this.gameObject);

			Pools = new Dictionary<string, ObjectPool>();

			// Only the surviving instance subscribes, so pooled items are released once per scene
			// change.
			Oblerio.Game.OnChangeScene += OnChangeScene;
		}

		void OnChangeScene()
		{
			// Every instance is released whether or not it is active, so nothing pooled carries
			// over into the next scene.
			foreach (var pool in Pools)
				foreach (var item in pool.Value.instances)
					item.Release();
		}

		public static PoolItem Pool(string name)
		{
			var pool = GetPool(name);
			if (pool != null)
				return GetPoolItem(pool);
			return null;
		}

		static ObjectPool GetPool( string name )
		{
			if (Instance == null)
			{
				Debug.LogError("ObjectPoolingManager.Instance == null");
				return null;
			}

			if (Instance.Pools.ContainsKey(name))
				return Instance.Pools[name];

			// Each name is loaded from Resources only once, and later calls hit the dictionary. A
			// failed load isn't cached, so it is retried and logged on each call.
			var prefab = (GameObject)Resources.Load(name);
			if (prefab == null)
			{
				Debug.LogError("ObjectPoolingManager.Pools not ContainsKey: " + name);
				return null;
			}

			var pool = new ObjectPool( prefab );
			Instance.Pools.Add(name, pool);
			return pool;
		}

		static PoolItem GetPoolItem(ObjectPool pool)
		{
			PoolItem item;
			// This is a linear scan that reuses the first inactive instance. A pool grows only
			// when all of its items are active.
			for (int i = 0; i < pool.instances.Count; ++i)
			{
				item = pool.instances[i];
				if (item.IsActive == false)
					return item;
			}

			var instance = GameObject.Instantiate(pool.prefab);
			// Instances are parented to the persistent manager with their world position kept, so
			// they survive scene loads.
			instance.transform.SetParent(Instance.transform, true);
			// The prefab's name replaces the name Instantiate gives the copy.
			instance.name = pool.prefab.name;

			item = instance.GetComponent<PoolItem>();
			if ( item == null)
			{
				Debug.LogError("ObjectPoolingManager: prefab is not ObjectPoolItem: " + pool.prefab.name );
				return null;
			}

			pool.instances.Add(item);

			return item;
		}

		public static PoolItem Pool(string name, Vector3 pos, Quaternion rot)
		{
			var item = Pool(name);
			item.Activate(pos, rot);
			return item;
		}

		public static PoolItem Pool(string name, Vector3 pos, Quaternion rot, float autorelease)
		{
			var item = Pool(name);
			item.Activate(pos, rot);
			// Schedules release autorelease seconds after the item has been activated at the given
			// pose.
			item.AutoRelease(autorelease);
			return item;
		}

		/// <summary>
		/// Holds one prefab and every instance created from it, active or not. The instances list
		/// only grows.
		/// </summary>
		public class ObjectPool
		{
			public List<PoolItem> instances;
			public GameObject prefab;

			public ObjectPool(GameObject prefab)
			{
				instances = new List<PoolItem>();
				this.prefab = prefab;
			}
		}
	}
}
