/*
 * An EnemySpawner inside a DominateRoom; the room lists them.
 */
using UnityEngine;


namespace Oblerio
{
	public class DominateEnemySpawner : EnemySpawner
	{

	} // class DominateEnemySpawner
} // namespace Oblerio
