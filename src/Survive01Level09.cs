/*
 * Sets up the ninth Survive01 level with 130 total points. Kamikaze buzzers and Flyer01 both
 * auto-spawn. Enemy03 packs come every ten steps, and their size goes up by one every second pack,
 * from 1 to 6. Single Enemy10 packs are placed every twenty steps starting at 25.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01Level09 : Survive01Level
    {
        public override int PointCountTotal
        { get { return 130; } }

        protected override void InitLevel()
        {
            AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 1f, 0.5f);
            AutoSpawnEnemy(EnemyType.Flyer01, 5f, 0.5f);

            AddEnemyPack(10, EnemyType.Enemy03, 1);
            AddEnemyPack(20, EnemyType.Enemy03, 1);
            AddEnemyPack(30, EnemyType.Enemy03, 2);
            AddEnemyPack(40, EnemyType.Enemy03, 2);
            AddEnemyPack(50, EnemyType.Enemy03, 3);
            AddEnemyPack(60, EnemyType.Enemy03, 3);
            AddEnemyPack(70, EnemyType.Enemy03, 4);
            AddEnemyPack(80, EnemyType.Enemy03, 4);
            AddEnemyPack(90, EnemyType.Enemy03, 5);
            AddEnemyPack(100, EnemyType.Enemy03, 5);
            AddEnemyPack(110, EnemyType.Enemy03, 6);
            AddEnemyPack(120, EnemyType.Enemy03, 6);

            AddEnemyPack(25, EnemyType.Enemy10, 1);
            AddEnemyPack(45, EnemyType.Enemy10, 1);
            AddEnemyPack(65, EnemyType.Enemy10, 1);
            AddEnemyPack(85, EnemyType.Enemy10, 1);
            AddEnemyPack(105, EnemyType.Enemy10, 1);
        }
    }
}
