/*
 * A pooled trigger that, when the player enters, moves the first object tagged SpawnPoint to its
 * own position, plays a sound and returns itself to the pool.
 */
using UnityEngine;

namespace Oblerio
{
	public class CheckpointPickup : PoolItem
	{
		public string SoundName;

		void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("Player"))
				return;
			
			GameObject point = GameObject.FindGameObjectWithTag("SpawnPoint");
			point.transform.position = transform.position;
			SoundManager.Play(SoundName, transform.position);
			Release();
		}
	}
}
