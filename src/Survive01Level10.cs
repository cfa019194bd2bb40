/*
 * Sets up the tenth Survive01 level with 140 total points and no scheduled packs. Only Enemy03 is
 * auto-spawned, with the arguments 1 and 0.5.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01Level10 : Survive01Level
    {
        public override int PointCountTotal
        { get { return 140; } }

        protected override void InitLevel()
        {
            AutoSpawnEnemy(EnemyType.Enemy03, 1f, 0.5f);
        }
    }
}
