/*
 * Counts only the child PointBoxes that have a pickup prefab name and listens to each box's
 * pickup.
 */
using UnityEngine;


namespace Oblerio
{
	public class CollectRoom2 : CollectRoomBase
	{
		private void Awake()
		{
			PointBox[] boxes = GetComponentsInChildren<PointBox>();
			foreach (PointBox box in boxes)
			{
				if (string.IsNullOrEmpty(box.PointPickupPrefabName) == false)
				{
					PointCountTotal++;
					box.OnPickuped += OnPointBoxPickup;
				}
			}
		}

		// ------------------------------------------------------------------------
		// on point picup
		// ------------------------------------------------------------------------
		private void OnPointBoxPickup(PointBox box, BasePickup point)
		{
			// Unsubscribes from the box first so that it counts only once, then passes the picked
			// point to the base tally.
			box.OnPickuped -= OnPointBoxPickup;
			OnPointPickup(point);
		}
	} // class CollectRoom2
} // namespace Oblerio
