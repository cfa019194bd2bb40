/*
 * Counts every child PointPickup as the room total and subscribes to each one's pickup, so the
 * base class tallies progress.
 */
using UnityEngine;


namespace Oblerio
{
	public class CollectRoom : CollectRoomBase
	{
		private void Awake()
		{
			PointPickup[] points = GetComponentsInChildren<PointPickup>();
			PointCountTotal = points.Length;
			if (points != null)
			{
				for (int i = 0; i < points.Length; i++)
				{
					points[i].OnPickuped += OnPointPickup;
				}
			}
		}
	} // class CollectRoom
} // namespace Oblerio
