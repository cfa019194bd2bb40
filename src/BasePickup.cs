/*
 * A pooled pickup that reacts when it collides with or triggers on an object tagged Player: it
 * raises OnTouch, plays its sound and hands itself to that object's PlayerPickuper. Pickup raises
 * OnPickuped and returns the item to its pool. Release clears all three event lists before
 * pooling, so listeners from one use do not carry over to the next.
 */
using UnityEngine;

namespace Oblerio
{
	public class BasePickup : PoolItem
	{
		public string SoundName;
		private int enable_count;

#pragma warning disable 67
		public event System.Action<BasePickup> OnTouch;
		public event System.Action<BasePickup> OnPickuped;
		public event System.Action<BasePickup> OnReset;
#pragma warning restore


		void OnCollisionEnter(Collision collision)
		{
			collided(collision.gameObject);
		}

		void OnTriggerEnter(Collider other)
		{
			collided(other.gameObject);
		}

		private void collided(GameObject other)
		{
			if (other.CompareTag("Player"))
			{
				ColliderWithPlayer(other);
			}
		}

		protected virtual void ColliderWithPlayer(GameObject other)
		{
			if (OnTouch != null)
				OnTouch(this);

			SoundManager.Play(SoundName, transform.position);
			// The player object is expected to carry a PlayerPickuper component.
			other.GetComponent<PlayerPickuper>().Pickup(this);
		}

		public virtual void Pickup()
		{
			if (OnPickuped != null)
				OnPickuped(this);

			Release();
		}

		/// <summary>
		/// Only raises OnReset; it neither releases the item nor changes any state.
		/// </summary>
		public virtual void Reset()
		{
			if (OnReset != null)
				OnReset(this);
		}

		public override void Release()
		{
			OnTouch = null;
			OnPickuped = null;
			OnReset = null;
			base.Release();
		}
	}

}
