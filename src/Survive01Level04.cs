/*
 * Sets up the fourth Survive01 level with 80 total points. Kamikaze buzzers auto-spawn with the
 * arguments 1 and 0.6, and single Enemy03, Enemy02 and Enemy10 packs are keyed by the first
 * argument of each call.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01Level04 : Survive01Level
	{
        public override int PointCountTotal
        { get { return 80; } }

        protected override void InitLevel()
        {
            AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 1f, 0.6f);

            AddEnemyPack(10, EnemyType.Enemy03, 1);
            AddEnemyPack(30, EnemyType.Enemy03, 1);
            AddEnemyPack(40, EnemyType.Enemy03, 1);
            AddEnemyPack(50, EnemyType.Enemy03, 1);
            AddEnemyPack(60, EnemyType.Enemy03, 1);
            AddEnemyPack(70, EnemyType.Enemy03, 1);

            // The last two Enemy03 packs close the gap to 80, arriving three apart instead of ten.
            AddEnemyPack(73, EnemyType.Enemy03, 1);
            AddEnemyPack(76, EnemyType.Enemy03, 1);

            // The calls are grouped by enemy type, not listed in order of their first argument.
            AddEnemyPack(20, EnemyType.Enemy02, 1);
            AddEnemyPack(65, EnemyType.Enemy02, 1);

            AddEnemyPack(0, EnemyType.Enemy10, 1);

            // After the opening Enemy10 at 0, these pack sizes grow from one to three.
            AddEnemyPack(20, EnemyType.Enemy10, 1);
            AddEnemyPack(35, EnemyType.Enemy10, 2);
            AddEnemyPack(55, EnemyType.Enemy10, 2);
            AddEnemyPack(70, EnemyType.Enemy10, 3);
        }
    }
}
