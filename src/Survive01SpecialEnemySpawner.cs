/*
 * Spawns one PrefabName enemy whenever the session's picked-up point count equals an entry of
 * SpawnAtPoints. Start subscribes to each pickup and also runs the check once straight away, so an
 * entry equal to the current count, such as 0, fires at start.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01SpecialEnemySpawner : Survive01EnemySpawner
    {
        public string PrefabName;
        public int[] SpawnAtPoints;

        protected override void Start()
        {
            base.Start();

            session.OnPointPickuped += Session_OnPointPickuped;
            Session_OnPointPickuped();
        }

        private void Session_OnPointPickuped()
        {
            // If an entry appears twice, it spawns two enemies at that count.
            foreach (var count in SpawnAtPoints)
            {
                if (count == session.PointCountPickuped)
                {
                    spawn_one(PrefabName);
                }
            }
        }
    }
}
