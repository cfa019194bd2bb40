using UnityEngine;


namespace Oblerio
{
	public class BreakThrough01EnemySpawner : EnemySpawner
	{

	} // class BreakThrough01EnemySpawner
} // namespace Oblerio
