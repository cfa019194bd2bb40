/*
 * Sets a 50-point target and a KamikazeBuzzer stream starting at limit 1 with rate 0.5. It adds
 * five buzzers at 8 points, one Enemy03 each at 15, 25, 35, 45 and 46, and one Enemy02 at 40.
 */
using UnityEngine;

namespace Oblerio {
	public class Survive01Level01 : Survive01Level {

		public override int PointCountTotal {
			get {
				return 50;
			}
		}

		protected override void InitLevel () {
			AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 1f, 0.5f);
			AddEnemyPack(8, EnemyType.KamikazeBuzzer, 5);
			AddEnemyPack(15, EnemyType.Enemy03, 1);
			AddEnemyPack(25, EnemyType.Enemy03, 1);
			AddEnemyPack(35, EnemyType.Enemy03, 1);
			AddEnemyPack(45, EnemyType.Enemy03, 1);
			AddEnemyPack(46, EnemyType.Enemy03, 1);
			AddEnemyPack(40, EnemyType.Enemy02, 1);
		}

	}

}
