/*
 * Mission session that also names the point pickup prefab, kept out of the Inspector.
 */
using UnityEngine;


namespace Oblerio
{
	public class BreakThrough01GameSession : MissionGameSession
	{
		[HideInInspector]
		public string PointPickupPrefabName = "PointPickup";
	} // class BreakThrough01GameSession
} // namespace Oblerio
