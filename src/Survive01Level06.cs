/*
 * Sets up the sixth Survive01 level with 100 total points. Kamikaze buzzers auto-spawn with the
 * arguments 1 and 0.5. Enemy02 packs come every twenty steps and grow from one to three, while
 * Flyer01 swarms of ten sit five steps after each of them.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01Level06 : Survive01Level
	{
        public override int PointCountTotal
        { get { return 100; } }

        protected override void InitLevel()
        {
            AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 1f, 0.5f);

            AddEnemyPack(0, EnemyType.Enemy02, 1);
            AddEnemyPack(20, EnemyType.Enemy02, 2);
            AddEnemyPack(40, EnemyType.Enemy02, 2);
            AddEnemyPack(60, EnemyType.Enemy02, 2);
            AddEnemyPack(80, EnemyType.Enemy02, 3);
            AddEnemyPack(90, EnemyType.Enemy02, 3);

            AddEnemyPack(5, EnemyType.Flyer01, 10);
            AddEnemyPack(25, EnemyType.Flyer01, 10);
            AddEnemyPack(45, EnemyType.Flyer01, 10);
            AddEnemyPack(65, EnemyType.Flyer01, 10);
            AddEnemyPack(85, EnemyType.Flyer01, 10);
            AddEnemyPack(95, EnemyType.Flyer01, 10);
        }
    }
}
