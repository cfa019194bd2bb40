/*
 * When a Player-tagged collider enters, restores each box listed in Boxes.
 */
using UnityEngine;


namespace Oblerio
{
	public class RestoreBoxesTrigger : MonoBehaviour
	{
		public PointBox[] Boxes;

		void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player") == false) return;

			foreach (PointBox point_box in Boxes)
			{
				point_box.Restore();
			}
		}
	} // class RestoreBoxesTrigger
} // namespace Oblerio
