/*
 * Holds the enemy waves for each game level and picks one that fits a room. On Start, InitLevels
 * runs each level builder in order. Each builder sets current_init_level and then calls AddWave,
 * which appends an empty EnemyWave to that level's list and raises MaxLevel, while chained
 * AddEnemy calls fill in types and counts. GetWave later draws a random wave for a level whose
 * enemy types the caller all allows, and it avoids the last pick stored in WaveIndex when it can.
 * The waves must be built before GetWave is called, or it finds no level and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblerio
{
    public class Roguelike1EnemyWaves : MonoBehaviour
    {
        /// <summary>
        /// Maps an enemy type to how many of it spawn. AddEnemy returns the wave so that calls can
        /// chain. It uses Dictionary.Add, so naming the same type twice in one wave throws
        /// ArgumentException.
        /// </summary>
        public class EnemyWave : Dictionary<EnemyType, int>
        {
            public EnemyWave AddEnemy(EnemyType type, int count)
            {
                this.Add(type, count);
                return this;
            }
        }
        /// <summary>
        /// The level under which AddWave files new waves. Each InitLevel method must set it before
        /// its first AddWave call, or its waves land in the previous level.
        /// </summary>
        private int current_init_level = 0;
        private Dictionary<int, List<EnemyWave>> Waves = new Dictionary<int, List<EnemyWave>>();
        /// <summary>
        /// The highest level that received at least one wave. Levels 8 to 10 set current_init_level
        /// but add nothing, so this ends at 7, and the session treats reaching level 8 as the end
        /// of the game.
        /// </summary>
        [HideInInspector]
        public int MaxLevel;

        /// <summary>
        /// Position of the last wave GetWave returned within that level's list, or -1 before any
        /// pick. It is not reset when the level changes, so the first draw on a new level also
        /// avoids the same index number. The session also logs it with each event.
        /// </summary>
        [HideInInspector]
        public int WaveIndex = -1;

        private void Start()
        {
            InitLevels();
        }

        #region INIT LEVELS
        /// <summary>
        /// The builders run in ascending order, so MaxLevel rises in step. Each builder starts a
        /// fresh list because AddWave keys by the level that was just set.
        /// </summary>
        private void InitLevels()
        {
            InitLevel_01();
            InitLevel_02();
            InitLevel_03();
            InitLevel_04();
            InitLevel_05();
            InitLevel_06();
            InitLevel_07();
            InitLevel_08();
            InitLevel_09();
            InitLevel_10();
        }

        private void InitLevel_test(int lvl)
        {
            current_init_level = lvl;
            AddWave().
                AddEnemy(EnemyType.Enemy15, 5);
            AddWave().
                AddEnemy(EnemyType.Enemy15, 5);
            AddWave().
                AddEnemy(EnemyType.Enemy15, 5);
        }
        /// <summary>
        /// Three single-type waves. By the session's score table, each of them is worth 3 points:
        /// one KamikazeBuzzer at 3, three Flyer01 at 1 each, and one Enemy15 at 3. With a level 1
        /// target of 8, at least three cleared rooms are needed (3, 6, 9).
        /// </summary>
        private void InitLevel_01()
		{
            current_init_level = 1; // this is level 1
            AddWave().
                AddEnemy(EnemyType.KamikazeBuzzer, 1);
            AddWave().
                AddEnemy(EnemyType.Flyer01, 3);
            AddWave().
                AddEnemy(EnemyType.Enemy15, 1);
		}

        /// <summary>
        /// Six waves: three of a single type, one lone Enemy10, and two mixed waves that each add
        /// two Flyer01.
        /// </summary>
        private void InitLevel_02()
        {
            current_init_level = 2; // this is level 2
            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 3);
            AddWave()
                .AddEnemy(EnemyType.Flyer01, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy10, 1);
            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 1)
                .AddEnemy(EnemyType.Flyer01, 2);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 1)
                .AddEnemy(EnemyType.Flyer01, 2);
        }

        /// <summary>
        /// Four waves worth 10, 10, 6 and 10 points by the session's table (Enemy10 at 7 plus three
        /// Flyer01 at 1), against a level target of 30.
        /// </summary>
        private void InitLevel_03()
        {
            current_init_level = 3; // this is level 3
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy08, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy10, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
        }

        /// <summary>
        /// Eighteen waves. There is one Jumper01 wave and three larger single-type waves, followed
        /// by mixes that put one Enemy02, Enemy03, Enemy08 or Enemy10 with a KamikazeBuzzer, an
        /// Enemy15 or three Flyer01. The more entries a level has, the more alternatives GetWave
        /// has when a room's allowed types rule some of them out.
        /// </summary>
        private void InitLevel_04()
        {
            current_init_level = 4; // this is level 4
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 1);

            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 4);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 4);
            AddWave()
                .AddEnemy(EnemyType.Flyer01, 6);

            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy08, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy10, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.Enemy15, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.Enemy15, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy08, 1)
                .AddEnemy(EnemyType.Enemy15, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy10, 1)
                .AddEnemy(EnemyType.Enemy15, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy08, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy10, 1)
                .AddEnemy(EnemyType.Flyer01, 3);
        }

        /// <summary>
        /// Seventeen waves: three large single-type waves, then groups built around one Enemy02,
        /// one Enemy03 or Jumper01 enemies.
        /// </summary>
        private void InitLevel_05()
        {
            current_init_level = 5;
            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 5);
            AddWave()
                .AddEnemy(EnemyType.Flyer01, 10);
            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 3)
                .AddEnemy(EnemyType.Flyer01, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 3)
                .AddEnemy(EnemyType.Flyer01, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 2);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.Enemy15, 2);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.Flyer01, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 1)
                .AddEnemy(EnemyType.Enemy10, 1);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 2);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.Enemy15, 2);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.Flyer01, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 1)
                .AddEnemy(EnemyType.Enemy10, 1);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 2);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 1)
                .AddEnemy(EnemyType.Enemy10, 3);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 1)
                .AddEnemy(EnemyType.KamikazeBuzzer, 2);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 1)
                .AddEnemy(EnemyType.Enemy15, 2);
        }

        /// <summary>
        /// Sixteen waves in three groups: Enemy02 alone or with an escort, the same pattern for
        /// Enemy03, and then Jumper01 alone or paired.
        /// </summary>
        private void InitLevel_06()
        {
            current_init_level = 6;
            AddWave().
                AddEnemy(EnemyType.Enemy02, 2);
            AddWave().
                AddEnemy(EnemyType.Enemy02, 1).
                AddEnemy(EnemyType.KamikazeBuzzer, 4);
            AddWave().
                AddEnemy(EnemyType.Enemy02, 1).
                AddEnemy(EnemyType.Enemy15, 4);
            AddWave().
                AddEnemy(EnemyType.Enemy02, 1).
                AddEnemy(EnemyType.Flyer01, 8);
            AddWave().
                AddEnemy(EnemyType.Enemy02, 1).
                AddEnemy(EnemyType.Enemy10, 2);

            AddWave().
                AddEnemy(EnemyType.Enemy03, 2);
            AddWave().
                AddEnemy(EnemyType.Enemy03, 1).
                AddEnemy(EnemyType.KamikazeBuzzer, 4);
            AddWave().
                AddEnemy(EnemyType.Enemy03, 1).
                AddEnemy(EnemyType.Enemy15, 4);
            AddWave().
                AddEnemy(EnemyType.Enemy03, 1).
                AddEnemy(EnemyType.Flyer01, 8);
            AddWave().
                AddEnemy(EnemyType.Enemy03, 1).
                AddEnemy(EnemyType.Enemy10, 2);

            AddWave().
                AddEnemy(EnemyType.Jumper01, 3);
            AddWave().
                AddEnemy(EnemyType.Jumper01, 1).
                AddEnemy(EnemyType.Enemy10, 6);
            AddWave().
                AddEnemy(EnemyType.Jumper01, 1).
                AddEnemy(EnemyType.KamikazeBuzzer, 3);
            AddWave().
                AddEnemy(EnemyType.Jumper01, 1).
                AddEnemy(EnemyType.Enemy15, 3);
            AddWave().
                AddEnemy(EnemyType.Jumper01, 1).
                AddEnemy(EnemyType.Enemy02, 1);
            AddWave().
                AddEnemy(EnemyType.Jumper01, 1).
                AddEnemy(EnemyType.Enemy10, 1);
        }

        /// <summary>
        /// Twenty-one waves with the largest counts in the table, such as 20 Flyer01 in one wave.
        /// Each spawned enemy takes its own random spawn point draw, so large counts put several
        /// enemies on the same point.
        /// </summary>
        private void InitLevel_07()
        {
            current_init_level = 7;
            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 10);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 10);
            AddWave()
                .AddEnemy(EnemyType.Flyer01, 20);
            AddWave()
                .AddEnemy(EnemyType.KamikazeBuzzer, 5)
                .AddEnemy(EnemyType.Flyer01, 10);
            AddWave()
                .AddEnemy(EnemyType.Enemy15, 5)
                .AddEnemy(EnemyType.Flyer01, 10);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 3);
            AddWave()
                .AddEnemy(EnemyType.Enemy10, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 3)
                .AddEnemy(EnemyType.KamikazeBuzzer, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 3)
                .AddEnemy(EnemyType.Enemy15, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy02, 3)
                .AddEnemy(EnemyType.Flyer01, 10);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 3)
                .AddEnemy(EnemyType.KamikazeBuzzer, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 3)
                .AddEnemy(EnemyType.Enemy15, 5);
            AddWave()
                .AddEnemy(EnemyType.Enemy03, 3)
                .AddEnemy(EnemyType.Flyer01, 10);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 5);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 3)
                .AddEnemy(EnemyType.Enemy10, 6);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 3)
                .AddEnemy(EnemyType.KamikazeBuzzer, 3);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 3)
                .AddEnemy(EnemyType.Enemy15, 3);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 3)
                .AddEnemy(EnemyType.Enemy02, 2);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 3)
                .AddEnemy(EnemyType.Enemy03, 2);
            AddWave()
                .AddEnemy(EnemyType.Jumper01, 3)
                .AddEnemy(EnemyType.Enemy10, 3);
        }

        /// <summary>
        /// Sets the level but adds no wave, so level 8 gets no key in Waves and MaxLevel is not
        /// raised. The same holds for levels 9 and 10.
        /// </summary>
        private void InitLevel_08()
        {
            current_init_level = 8;
        }

        private void InitLevel_09()
        {
            current_init_level = 9;
        }

        private void InitLevel_10()
        {
            current_init_level = 10;
        }


        #endregion

        /// <summary>
        /// Creates a level's list on its first wave, so only levels with at least one wave get a
        /// key.
        /// </summary>
        private EnemyWave AddWave()
        {
            if (!Waves.ContainsKey(current_init_level))
                Waves.Add(current_init_level, new List<EnemyWave>());

            var wave_list = Waves[current_init_level];
            var wave = new EnemyWave();
            wave_list.Add(wave);

            if (MaxLevel < current_init_level)
                MaxLevel = current_init_level;

            return wave;
        }

        /// <summary>
        /// Returns null when the level has no waves, or when no wave in it uses only types from
        /// enemy_types. Otherwise it records the pick in WaveIndex.
        /// </summary>
        public EnemyWave GetWave(int level, List<EnemyType> enemy_types)
        {
            if (!Waves.ContainsKey(level))
                return null;
            
            var wave_list = Waves[level];

            // The waves not tried yet; the previous wave is taken again only when no other one fits.
            var untried = Enumerable.Range(0, wave_list.Count).ToList();
            int index = 0;
            while (true)
            {
                if (untried.Count == 0)
                    return null;
                // Random.Range with int bounds excludes the upper bound, so this picks a position
                // inside untried. Example: level 1, enemy_types of KamikazeBuzzer, Enemy03 and
                // Enemy15, and WaveIndex 0. Untried starts as 0, 1, 2. Drawing 0 retries. Drawing
                // 1 removes it, and the wave fails on Flyer01. Drawing 2 fits, so wave 2 is
                // returned and WaveIndex becomes 2.
                index = untried[UnityEngine.Random.Range(0, untried.Count)];
                // While other candidates remain, the last pick is skipped without being removed.
                // Once it is the only index left, it is tried, so a level can repeat its wave when
                // nothing else fits.
                if (index == WaveIndex && untried.Count > 1)
                    continue;
                untried.Remove(index);

                var wave = wave_list[index];
                bool allow = true;
                // A wave fits only if every type in it is allowed, and one missing type rejects
                // it. An empty wave would always fit.
                foreach (var key in wave.Keys)
                {
                    if (!enemy_types.Contains(key))
                    {
                        allow = false;
                        break;
                    }
                }

                if (allow)
                    break;
            }

            WaveIndex = index;
            return wave_list[index];
        }
    }
}
