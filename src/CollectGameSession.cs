/*
 * Mission session that carries a pickup total and a collected count, hidden from the Inspector.
 */
using UnityEngine;


namespace Oblerio
{
	public class CollectGameSession : MissionGameSession
	{
		[HideInInspector]
		public int PickupCountTotal;
		[HideInInspector]
		public int PickupCountCollected;
	} // class CollectGameSession
} // namespace Oblerio
