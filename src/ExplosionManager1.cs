/*
 * Limits spawning of named explosion prefabs to one per Interval seconds. Explode spawns at once
 * when nothing is queued and the last spawn is older than Interval. Otherwise it queues the
 * request and starts a single coroutine. That coroutine waits out the rest of the interval, then
 * spawns one queued item per Interval until the queue is empty. Instance must be set by Awake
 * before any call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Oblerio
{
	public class ExplosionManager1 : MonoBehaviour {
		public static ExplosionManager1 Instance;
		public GameObject[] Prefabs;
		public float Interval = 0.1f;
		
		Dictionary<string, GameObject> prefab_index = new Dictionary<string, GameObject>();
		Queue<ExplodeQueueItem> queue = new Queue<ExplodeQueueItem>();

		void Awake () {
			Instance = this;

			foreach(var p in Prefabs) {
				// When prefabs share a name, the first one listed is kept.
				if(prefab_index.ContainsKey(p.name)) continue;
				prefab_index.Add(p.name, p);
			}
		}

		public class ExplodeQueueItem {
			public string name;
			public Vector3 pos;
			public Quaternion rot;
			public ExplodeQueueItem (string name, Vector3 pos, Quaternion rot) {
				this.name = name;
				this.pos = pos;
				this.rot = rot;
			}
		}

		float last_time;

		public static void Explode(string name, Vector3 pos, Quaternion rot) {
			var item = new ExplodeQueueItem(name, pos, rot);
			if(Instance.queue.Count == 0 && Instance.last_time < (Time.time - Instance.Interval)) {
				Instance.explode(item);
			} else {
				Instance.enqueue(item);
			}
		}

		void explode(ExplodeQueueItem item) {
			last_time = Time.time;
			// A name with no matching prefab throws KeyNotFoundException from the dictionary
			// lookup.
			var e = Instantiate(prefab_index[item.name], item.pos, item.rot);			
		}

		void enqueue(ExplodeQueueItem item) {
			Instance.queue.Enqueue(item);
			if(coroutine == null) {
				// e.g. with Interval 0.1 and the last spawn 0.04 s ago, the first queued item
				// spawns after 0.06 s.
				coroutine = StartCoroutine(wait(Interval - (Time.time - last_time)));
			}
		}

		Coroutine coroutine; 
		IEnumerator wait (float delay) {
			yield return new WaitForSeconds(delay);
			while(queue.Count > 0) {
				var item = queue.Dequeue();
				explode(item);
				yield return new WaitForSeconds(Interval);
			}
			// Clearing the handle lets the next enqueue start a fresh drain coroutine.
			coroutine = null;
		}
	}	
}
