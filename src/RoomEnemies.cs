/*
 * Activates one of several enemy level objects and wires up its spawners, so their enemy-destroyed
 * events are raised again with this room attached. Deactivate undoes both.
 */
using UnityEngine;


namespace Oblerio
{
	public class RoomEnemies : MonoBehaviour
	{
		public event System.Action<RoomEnemies, EnemySpawner, Enemy> OnEnemyDestroyed;

		public GameObject[] Levels;
		private GameObject current_level;

		public int Activate(int level)
		{
			if(level >= Levels.Length)
			{
				// A level past the end uses the last one, so level 5 with three levels picks index
				// 2.
				level = Levels.Length - 1;
			}

			current_level = Levels[level];
			current_level.SetActive(true);
			EnemySpawner[] spawners = current_level.GetComponentsInChildren<EnemySpawner>();
			foreach(EnemySpawner spawner in spawners)
			{
				spawner.OnEnemyDestroyed += Spawner_OnEnemyDestroyed;
				spawner.Activate();
			}
			// Returns the number of spawners started.
			return spawners.Length;
		}

		public void Deactivate()
		{
			if (current_level != null)
			{
				EnemySpawner[] spawners = current_level.GetComponentsInChildren<EnemySpawner>();
				foreach (EnemySpawner spawner in spawners)
				{
					spawner.OnEnemyDestroyed -= Spawner_OnEnemyDestroyed;
					spawner.Deactivate();
				}

				current_level.SetActive(false);
				current_level = null;
			}
		}

		void Spawner_OnEnemyDestroyed(EnemySpawner spawner, Enemy enemy)
		{
			if(OnEnemyDestroyed != null) OnEnemyDestroyed(this, spawner, enemy);
		}
	} // class RoomEnemies
} // namespace Oblerio
