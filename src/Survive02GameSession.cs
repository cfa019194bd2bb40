/*
 * Drives Survive02's endless waves. Awake builds the whole list in advance: 11 fixed opening
 * waves, then 99 rounds of the three generated waves in shuffled order. Picking up the ammo pickup
 * starts the first wave. Each WaveComplete applies that wave's life and health rewards and either
 * spawns the next wave one second later or calls Complete after the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Survive02GameSession : SurviveGameSession
    {
        public AmmoPickupSpawnerOnEmpty AmmoSpawner;
        public Transform[] TurretSpawnPoints;
        public Transform[] MissileSpawnPoints;

        private List<Survive02EnemyWave> waves = new List<Survive02EnemyWave>();
        /// <summary>
        /// Holds the three wave generators, which are reshuffled before each round.
        /// </summary>
        private Action<int>[] wave_cycle;
        private bool enemy_active;
        private int wave_index;
        /// <summary>
        /// Only the log and SpawnWave read this value, and nothing in this class changes it from 1.
        /// </summary>
        private int level = 1;

        protected override void Awake()
        {
            base.Awake();
            AmmoSpawner.OnPickuped += AmmoSpawner_OnPickuped;

            wave_cycle = new Action<int>[] { Wave1, Wave2, Wave3 };

            AddWave().AddEnemy(EnemyType.KamikazeBuzzer, 1);
            AddWave().AddEnemy(EnemyType.KamikazeBuzzer, 3);
            AddWave().AddEnemy(EnemyType.Enemy03, 1);
            AddWave().AddEnemy(EnemyType.Flyer01, 4);
            AddWave().AddEnemy(EnemyType.Flyer01, 10);
            AddWave().AddEnemy(EnemyType.Enemy02, 1);
            AddWave().AddTurret(EnemyType.Turret01, 2).AddHealth(1).AddLife(1);
            AddWave().AddEnemy(EnemyType.KamikazeBuzzer, 3).AddEnemy(EnemyType.Enemy03, 1);
            AddWave().AddEnemy(EnemyType.Enemy02, 1).AddTurret(EnemyType.Turret01, 2);
            AddWave().AddEnemy(EnemyType.Flyer01, 15);
            AddWave().AddEnemy(EnemyType.KamikazeBuzzer, 6).AddEnemy(EnemyType.Enemy03, 2).AddHealth(3).AddLife(1);

            // The loop variable is the round's scale. In round 2, for example, Wave1 adds 6
            // kamikaze buzzers and 2 Enemy03.
            for (int i = 1; i < 100; i++)
            {
                ShuffleCycle();
                foreach (var item in wave_cycle)
                {
                    item(i);
                }
            }
        }

        private void Wave1(int level)
        {
            AddWave().AddEnemy(EnemyType.KamikazeBuzzer, 3 * level).AddEnemy(EnemyType.Enemy03, 1 * level).AddHealth(3);
        }

        private void Wave2(int level)
        {
            AddWave().AddEnemy(EnemyType.Enemy02, 2 * level).AddEnemy(EnemyType.Flyer01, 15 * level).AddHealth(3);
        }

        private void Wave3(int level)
        {
            AddWave().AddEnemy(EnemyType.Enemy03, 2 * level).AddTurret(EnemyType.Turret01, 2 * level).AddHealth(3);
        }

        private void ShuffleCycle()
        {
            // This is a Fisher–Yates shuffle. Range(0, i + 1) returns 0 to i, so each of the six
            // orders is equally likely.
            for (int i = wave_cycle.Length - 1; i > 0; i--)
            {
                var random = UnityEngine.Random.Range(0, i + 1);

                var temp = wave_cycle[i];
                wave_cycle[i] = wave_cycle[random];
                wave_cycle[random] = temp;
            }
        }

        private void AmmoSpawner_OnPickuped(AmmoPickupSpawnerOnEmpty spawner)
        {
            // The handler is unsubscribed, so only the first ammo pickup starts the waves.
            AmmoSpawner.OnPickuped -= AmmoSpawner_OnPickuped;
            enemy_active = true;
            StartCoroutine(SpawnNextWave());
        }

        private IEnumerator SpawnNextWave()
        {
            // The on-screen wave number goes up one second before the wave actually spawns.
            Survive02ScoreCounter.NextWave();

            Debug.Log("Level: " + level);

            yield return new WaitForSeconds(1f);
            waves[wave_index].SpawnWave(level);
        }

        public void WaveComplete()
        {
            // The rewards come from the wave that just finished and are applied before wave_index
            // moves on.
            var wave = waves[wave_index];
            LifeCount += wave.Life;
            Player.Health.AddHealth(wave.Health);

            wave_index++;
            if (wave_index == waves.Count)
            {
                Complete();
            }
            else
            {
                StartCoroutine(SpawnNextWave());
            }
        }

        private Survive02EnemyWave AddWave()
        {
            // Every wave is created with level 1. Wave size comes from the counts passed to the
            // Add calls instead.
            var wave = new Survive02EnemyWave(this, 1);
            waves.Add(wave);
            return wave;
        }

        /// <summary>
        /// Returns every wave's live enemies to the pool. The base call handles the dropped points
        /// first.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            foreach (var item in waves)
            {
                item.Release();
            }
        }
    }
}
