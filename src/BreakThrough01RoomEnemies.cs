/*
 * On Start, activates the enemy level matching the scene's BreakThrough01GameSession mission
 * level.
 */
using UnityEngine;


namespace Oblerio
{
	public class BreakThrough01RoomEnemies : RoomEnemies
	{
		void Start()
		{
			Activate(FindObjectOfType<BreakThrough01GameSession>().MissionLevel);
		}
	} // class BreakThrough01RoomEnemies
} // namespace Oblerio
