/*
 * Marks a place in a room where enemies may spawn and gives it the enemy types allowed there,
 * chosen by its EnemySet value. The lists live in one static dictionary that the first
 * InitEnemyTypeList call builds and every spawn point then shares. EnemyTypeList is not set until
 * that method runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Roguelike1EnemySpawnPoint : MonoBehaviour
    {
        public Roguelike1EnemySpawnPointSet EnemySet;

        [HideInInspector]
        public List<EnemyType> EnemyTypeList;

        public bool AllowForPlayer = true;

        [HideInInspector]
        public float PlayerDistance = -1;

        /// <summary>
        /// Built once. Every point with the same set receives the same List object, so changing one
        /// point's EnemyTypeList changes it for all of them.
        /// </summary>
        static Dictionary<Roguelike1EnemySpawnPointSet, List<EnemyType>> EnemySets;

        public enum Roguelike1EnemySpawnPointSet
        {
            Full, NoGround, Shooters
        }

        public void InitEnemyTypeList()
        {
            if (EnemySets == null)
            {
                EnemySets = new Dictionary<Roguelike1EnemySpawnPointSet, List<EnemyType>>();

                AddEnemySet(Roguelike1EnemySpawnPointSet.Full, 
                    EnemyType.KamikazeBuzzer, EnemyType.Enemy02, EnemyType.Enemy03, EnemyType.Enemy08,
                    EnemyType.Enemy10, EnemyType.Flyer01, EnemyType.Jumper01, EnemyType.Enemy15);

                AddEnemySet(Roguelike1EnemySpawnPointSet.Shooters, EnemyType.KamikazeBuzzer, EnemyType.Enemy03, EnemyType.Enemy15);
                AddEnemySet(Roguelike1EnemySpawnPointSet.NoGround, EnemyType.KamikazeBuzzer, EnemyType.Enemy03, EnemyType.Flyer01, EnemyType.Enemy08, EnemyType.Jumper01, EnemyType.Enemy15);
            }

            EnemyTypeList = EnemySets[EnemySet];
        }

        private void AddEnemySet(Roguelike1EnemySpawnPointSet enemy_set, params EnemyType[] types)
        {
            EnemySets.Add(enemy_set, new List<EnemyType>(types));
        }
    }
}
