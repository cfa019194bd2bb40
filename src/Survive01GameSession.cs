/*
 * Chooses the level object by MissionLevel, clamped to the Levels range, takes its point target
 * and refreshes the counters. The level's GameObject is activated on the first ammo pickup from
 * any spawner, and all pickup handlers are then removed.
 */
using UnityEngine;

namespace Oblerio {
	public class Survive01GameSession : SurviveGameSession {

		public Survive01Level[] Levels;
		Survive01Level CurrentLevel;
		public AmmoPickupSpawner[] AmmoPickupSpawners;

		protected override void Awake () {
			base.Awake();
			foreach (var spawner in AmmoPickupSpawners) {
				spawner.OnPickuped += Ammo_OnPickuped;
			}
			// Example: with 3 levels, -1 gives index 0 and 5 gives index 2.
			int level_index = MissionLevel < 0 ? 0 : MissionLevel >= Levels.Length ? Levels.Length - 1 : MissionLevel;
			CurrentLevel = Levels[level_index];
			PointCountTotal = CurrentLevel.PointCountTotal;
			foreach (var counter in canvases) {
				counter.UpdateCounter(PointCountPickuped, PointCountTotal);
			}
		}

		void Ammo_OnPickuped (PickupSpawner spawner) {
			foreach (var _spawner in AmmoPickupSpawners) {
				_spawner.OnPickuped -= Ammo_OnPickuped;
			}
			CurrentLevel.gameObject.SetActive(true);
		}
		
	}

}
