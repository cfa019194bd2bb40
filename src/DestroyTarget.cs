/*
 * A hittable object with armor points. Each hit subtracts its amount, and the hit that would bring
 * armor to zero or below destroys the object instead. That final hit spawns an optional explosion,
 * raises OnDestroy and destroys the GameObject.
 */
using UnityEngine;

namespace Oblerio
{
	public class DestroyTarget : MonoBehaviour, IHitHandler
	{
		public event System.Action<DestroyTarget> OnDestroy;

		private int armorCountTotal;
		private bool destroyed;
		public int ArmorCount;

		public GameObject ExplosionPrefab;
		public Transform ExplosionPosition;

		void Start()
		{
			// Keeps the starting armor so the progress log can show it.
			armorCountTotal = ArmorCount;
		}

		public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			// Ignores hits that arrive after destruction but before Unity actually removes the
			// object at the end of the frame.
			if (destroyed)
				return false;
			// The check is strictly greater: with 10 armor, a hit of 4 leaves 6, while a hit of 10
			// destroys the target.
			if (ArmorCount > amount)
			{
				ArmorCount -= amount;
				Debug.Log(ArmorCount + "/" + armorCountTotal);
				return false;
			}

			ArmorCount = 0;
			destroyed = true;

			if (ExplosionPrefab != null)
			{
				// Falls back to the target's own transform when no explosion position is set.
				if (ExplosionPosition != null)
					Instantiate(ExplosionPrefab, ExplosionPosition.position, ExplosionPosition.rotation);
				else
					Instantiate(ExplosionPrefab, transform.position, transform.rotation);
			}

			Debug.Log("Destroyed: " + gameObject.name);

			if (OnDestroy != null)
				OnDestroy(this);

			Destroy(gameObject);
			// Returning true tells the caller that this hit destroyed the target; every hit that
			// does not destroy it returns false.
			return true;
		}
	}
}
