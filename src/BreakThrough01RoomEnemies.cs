using UnityEngine;


namespace Oblerio
{
	public class BreakThrough01RoomEnemies : RoomEnemies
	{
		void Start()
		{
		}
	} // class BreakThrough01RoomEnemies
} // namespace Oblerio
