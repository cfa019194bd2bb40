/*
 * Keeps a room's collected and total point counts, raising OnPickuped for each pickup and
 * OnComplete when the count reaches the total. Subclasses set the total and route their pickup
 * sources to OnPointPickup.
 */
using UnityEngine;


namespace Oblerio
{
	public class CollectRoomBase : MonoBehaviour
	{
		public int PointCountTotal;
		public int PointCountCollected;

		public event System.Action<CollectRoomBase> OnPickuped;
		public event System.Action<CollectRoomBase> OnComplete;

		// ------------------------------------------------------------------------
		// OnPointPickup
		// ------------------------------------------------------------------------
		public virtual void OnPointPickup(BasePickup point)
		{
			// Detaches from the point first so that the same pickup is not counted twice.
			point.OnPickuped -= OnPointPickup;
			PointCountCollected++;
			TriggerOnPickup();

			// Exact equality fires completion once, for example on the 5th of 5 points.
			if (PointCountCollected == PointCountTotal)
			{
				TriggerOnComplete();
			}
		}

		// ------------------------------------------------------------------------
		// TriggerOnPickup
		// ------------------------------------------------------------------------
		protected void TriggerOnPickup()
		{
			if (OnPickuped != null) OnPickuped(this);
		}

		// ------------------------------------------------------------------------
		// TriggerOnComplete
		// ------------------------------------------------------------------------
		protected void TriggerOnComplete()
		{
			if (OnComplete != null) OnComplete(this);
		}
	} // class CollectRoomBase
} // namespace Oblerio
