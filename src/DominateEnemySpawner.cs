/*
 * An EnemySpawner inside a DominateRoom (the room lists them); it spawns its enemy when the level
 * starts, as nothing else activates it.
 */
using UnityEngine;


namespace Oblerio
{
	public class DominateEnemySpawner : EnemySpawner
	{
		void Start()
		{
			Activate();
		}
	} // class DominateEnemySpawner
} // namespace Oblerio
