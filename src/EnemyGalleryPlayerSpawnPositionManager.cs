/*
 * Gives out player spawn points in round-robin order: with three Points, spawns use indices 0, 1,
 * 2, 0, and so on.
 */
using UnityEngine;

namespace Oblerio
{
    public class EnemyGalleryPlayerSpawnPositionManager : PlayerSpawnPositionManager
    {
        public Transform[] Points;

        private int point_index;

        protected override Transform GetSpawnPoint()
        {
            Transform point = Points[point_index];
            point_index++;
            if (point_index == Points.Length)
            {
                point_index = 0;
            }

            return point;
        }
    }
}
