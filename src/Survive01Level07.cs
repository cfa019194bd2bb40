/*
 * Sets up the seventh Survive01 level with 110 total points. Kamikaze buzzers auto-spawn with the
 * small second argument 0.1. The rest is four rounds: each staggers ground enemy types a few steps
 * apart and ends with a Flyer01 swarm.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01Level07 : Survive01Level
    {
        public override int PointCountTotal
        { get { return 110; } }

        protected override void InitLevel()
        {
            AutoSpawnEnemy(EnemyType.KamikazeBuzzer, 1f, 0.1f);

            // The first round opens with Enemy03 and has no Enemy02.
            AddEnemyPack(0, EnemyType.Enemy03, 1);
            AddEnemyPack(2, EnemyType.Enemy08, 1);
            AddEnemyPack(4, EnemyType.Enemy10, 1);
            AddEnemyPack(7, EnemyType.Flyer01, 15);

            AddEnemyPack(20, EnemyType.Enemy02, 2);
            AddEnemyPack(23, EnemyType.Enemy03, 2);
            AddEnemyPack(26, EnemyType.Enemy08, 2);
            AddEnemyPack(29, EnemyType.Enemy10, 2);
            AddEnemyPack(32, EnemyType.Flyer01, 20);

            // Later rounds grow the ground packs from two toward four and keep the swarms at
            // twenty.
            AddEnemyPack(55, EnemyType.Enemy02, 2);
            AddEnemyPack(58, EnemyType.Enemy03, 3);
            AddEnemyPack(61, EnemyType.Enemy08, 3);
            AddEnemyPack(64, EnemyType.Enemy10, 3);
            AddEnemyPack(68, EnemyType.Flyer01, 20);

            AddEnemyPack(88, EnemyType.Enemy02, 3);
            AddEnemyPack(92, EnemyType.Enemy03, 4);
            AddEnemyPack(97, EnemyType.Enemy08, 4);
            AddEnemyPack(100, EnemyType.Enemy10, 4);
            AddEnemyPack(102, EnemyType.Flyer01, 20);
            // The closing Enemy02 pack at 105 is five below PointCountTotal.
            AddEnemyPack(105, EnemyType.Enemy02, 4);
        }
    }
}
