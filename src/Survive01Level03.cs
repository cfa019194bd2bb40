/*
 * Sets a 70-point target and a KamikazeBuzzer stream starting at limit 3, so its first fill waits
 * four seconds. Five Flyer01 spawn at once. The 75-point Enemy03 pack spawns only if the pickup
 * count reaches 75, above the target.
 */
using UnityEngine;

namespace Oblerio {
	public class Survive01Level03 : Survive01Level {

		public override int PointCountTotal {
			get {
				return 70;
			}
		}

		protected override void InitLevel () {
			AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 3f, 0.5f);
			AddEnemyPack(30, EnemyType.Enemy03, 1);
			AddEnemyPack(40, EnemyType.Enemy03, 1);
			AddEnemyPack(50, EnemyType.Enemy03, 1);
			AddEnemyPack(55, EnemyType.Enemy03, 1);
			AddEnemyPack(60, EnemyType.Enemy03, 1);
			AddEnemyPack(70, EnemyType.Enemy03, 1);
			AddEnemyPack(75, EnemyType.Enemy03, 1);
			AddEnemyPack(65, EnemyType.Enemy02, 1);
			AddEnemyPack(0, EnemyType.Flyer01, 5);
			AddEnemyPack(30, EnemyType.Flyer01, 5);
			AddEnemyPack(60, EnemyType.Flyer01, 1);
		}

	}

}
