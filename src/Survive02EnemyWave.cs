/*
 * Describes one Survive02 wave. Chained Add calls build its roster and its rewards. SpawnWave runs
 * a coroutine on the session that spawns enemies and missiles at random points, then turrets at
 * fixed points. Each destroyed enemy lowers count_to_kill and adds to the score; at zero the wave
 * calls Session.WaveComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblerio
{
    public class Survive02EnemyWave
    {
        public class EnemyDesc
        {
            public EnemyType Type;
            public int Count;
        }

        public int Level;
        public List<EnemyDesc> EnemyTypes = new List<EnemyDesc>();
        public List<EnemyDesc> TurretTypes = new List<EnemyDesc>();
        public List<EnemyDesc> MissileTypes = new List<EnemyDesc>();
        public Survive02GameSession Session;
        public int Health;
        public int Life;

        /// <summary>
        /// Holds the number of kills needed to finish the wave: enemy and missile counts, plus
        /// turrets only up to four.
        /// </summary>
        private int count_to_kill;
        /// <summary>
        /// One WaitForSeconds object is reused for the one-second gap between spawns.
        /// </summary>
        private WaitForSeconds wait;
        /// <summary>
        /// Tracks the enemies still alive, so Release can unhook and return them.
        /// </summary>
        private List<Enemy> spawned_enemies;

        public event Action<Survive02EnemyWave> OnComplete;

        public Survive02EnemyWave(Survive02GameSession session, int level = 1)
        {
            Session = session;
            Level = level;
            wait = new WaitForSeconds(1f);
            spawned_enemies = new List<Enemy>();
        }

        public Survive02EnemyWave AddEnemy(EnemyType type, int count)
        {
            count_to_kill += count;
            EnemyTypes.Add(new EnemyDesc() { Type = type, Count = count });
            return this;
        }

        /// <summary>
        /// For example, AddTurret with a count of 6 on an empty wave adds Clamp(4 - 0, 0, 6), which
        /// is 4. A second AddTurret then adds 0.
        /// </summary>
        public Survive02EnemyWave AddTurret(EnemyType type, int count)
        {
            // At most 4 turrets spawn (one a turret point), so only those count as kills.
            count_to_kill += Mathf.Clamp(4 - TurretTypes.Sum(t => t.Count), 0, count);
            TurretTypes.Add(new EnemyDesc() { Type = type, Count = count });
            return this;
        }

        public Survive02EnemyWave AddMissile(EnemyType type, int count)
        {
            count_to_kill += count;
            MissileTypes.Add(new EnemyDesc() { Type = type, Count = count });
            return this;
        }

        /// <summary>
        /// Health and Life are rewards. The session applies them to the player when this wave
        /// completes.
        /// </summary>
        public Survive02EnemyWave AddHealth(int health)
        {
            Health += health;
            return this;
        }

        public Survive02EnemyWave AddLife(int life)
        {
            Life += life;
            return this;
        }

        public virtual void SpawnWave(int level)
        {
            Session.StartCoroutine(spawn_wave(level));
        }

        /// <summary>
        /// Enemies and missiles spawn first, one per second, at random enemy points. Those with a
        /// Rigidbody get a push of 500 along the point's forward direction. Turrets follow and take
        /// TurretSpawnPoints in index order.
        /// </summary>
        protected virtual IEnumerator spawn_wave(int level)
        {
            foreach (var type in EnemyTypes.Concat(MissileTypes))
            {
                for (int i = 0; i < type.Count; i++)
                {
                    var point = GetEnemyPoint();

                    var enemy = PoolManager.Pool(type.Type.ToString(), point.position, Quaternion.identity) as Enemy;
                    enemy.Destroyed += Enemy_Destroyed;
                    spawned_enemies.Add(enemy);

                    var rb = enemy.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        rb.AddForce(point.forward * 500);
                    }

                    // The one-second wait follows each spawn, so a swarm of 15 takes about 15
                    // seconds to come out completely.
                    yield return wait;
                }
            }

            int turret_point_index = 0;
            foreach (var type in TurretTypes)
            {
                for (int i = 0; i < type.Count; i++)
                {
                    // TurretSpawnPoints needs an entry for each turret spawned, up to four.
                    var point = Session.TurretSpawnPoints[turret_point_index];

                    var enemy = PoolManager.Pool(type.Type.ToString(), point.position, Quaternion.identity) as Enemy;
                    enemy.Destroyed += Enemy_Destroyed;
                    spawned_enemies.Add(enemy);

                    yield return wait;

                    turret_point_index++;
                    // Both this break and the outer one are needed to stop at four across several
                    // TurretTypes entries.
                    if (turret_point_index == 4)
                    {
                        break;
                    }
                }

                if (turret_point_index == 4)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The handler is unhooked first, so a pooled enemy that is used again does not report to
        /// this wave. Missiles count as kills and add to the score as well.
        /// </summary>
        protected void Enemy_Destroyed(Enemy enemy)
        {
            enemy.Destroyed -= Enemy_Destroyed;
            count_to_kill--;
            if (spawned_enemies.Contains(enemy))
            {
                spawned_enemies.Remove(enemy);
            }

            Survive02ScoreCounter.NextKill();

            // An exact match at zero calls WaveComplete once for this wave.
            if (count_to_kill == 0)
            {
                Session.WaveComplete();
            }
        }

        protected Transform GetEnemyPoint()
        {
            // The integer Range excludes its upper bound, so every index of EnemySpawnPoints can
            // be picked.
            var index = UnityEngine.Random.Range(0, Session.EnemySpawnPoints.Length);
            return Session.EnemySpawnPoints[index];
        }

        protected Transform GetTurretPoint()
        {
            var index = UnityEngine.Random.Range(0, Session.TurretSpawnPoints.Length);
            return Session.TurretSpawnPoints[index];
        }

        /// <summary>
        /// Each enemy is unhooked before it is released, so nothing these enemies raise later
        /// reaches this wave's kill count.
        /// </summary>
        public void Release()
        {
            foreach (var item in spawned_enemies)
            {
                item.Destroyed -= Enemy_Destroyed;
                item.Release();
            }

            spawned_enemies.Clear();
        }
    }
}
