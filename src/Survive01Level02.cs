/*
 * Sets a 60-point target and a KamikazeBuzzer stream starting at limit 1 with rate 0.9. It adds
 * one Enemy03 at once and one each at 20, 30, 40, 50 and 55, plus one Enemy02 at 45.
 */
using UnityEngine;

namespace Oblerio {
	public class Survive01Level02 : Survive01Level {

		public override int PointCountTotal {
			get {
				return 60;
			}
		}

		protected override void InitLevel () {
			AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 1f, 0.9f);
			AddEnemyPack(0, EnemyType.Enemy03, 1);
			AddEnemyPack(20, EnemyType.Enemy03, 1);
			AddEnemyPack(30, EnemyType.Enemy03, 1);
			AddEnemyPack(40, EnemyType.Enemy03, 1);
			AddEnemyPack(50, EnemyType.Enemy03, 1);
			AddEnemyPack(55, EnemyType.Enemy03, 1);
			AddEnemyPack(45, EnemyType.Enemy02, 1);
		}

	}

}
