/*
 * Runs a roguelike mode made of 13 room scenes. It loads the scenes one by one, moves the player
 * between rooms, spawns a wave of enemies in each room entered, and rewards a cleared room with
 * score and pickups. Start loads the first scene, and AddRoom keeps loading the next one until all
 * 13 rooms exist. Leaving a room goes through Room_OnExit, which picks the next room from the
 * current level's list and calls SpawnEnemy. The last destroyed enemy triggers RoomComplete, which
 * adds the room's score toward the level target and either raises SessionLevel or ends the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class Roguelike1GameSession : RoguelikeGameSession
    { 
        /// <summary>
        /// Must match the number of room scenes. RoomsByLevel entries must stay within 1 to 13,
        /// because GetNextRoom subtracts one from them to index Rooms.
        /// </summary>
        const int rooms_count = 13;

        /// <summary>
        /// Points earned on the current level so far, reset to zero on level up.
        /// </summary>
        int current_level_score;
        /// <summary>
        /// Points from enemies destroyed in the current room, which RoomComplete folds into the
        /// level score.
        /// </summary>
        int current_room_score;

        public Roguelike1RoomType StartRoom;

        [HideInInspector]
        public Roguelike1Room CurrentRoom;
        /// <summary>
        /// Points per destroyed enemy. AddScore throws KeyNotFoundException for any type missing
        /// from this table.
        /// </summary>
        public Dictionary<EnemyType, int> EmenyScores = new Dictionary<EnemyType, int>()
        {
            { EnemyType.KamikazeBuzzer, 3 },
            { EnemyType.Enemy15, 3 },
            { EnemyType.Enemy02, 10 },
            { EnemyType.Enemy03, 10 },
            { EnemyType.Flyer01, 1 },
            { EnemyType.Turret01, 4 },
            { EnemyType.Enemy08, 6 },
            { EnemyType.Enemy10, 7 },
            { EnemyType.Jumper01, 7 },
        };

        /// <summary>
        /// The score a level needs before SessionLevel rises, keyed by level. RoomComplete looks up
        /// the entry for the current level.
        /// </summary>
        public Dictionary<int, int> LevelScores = new Dictionary<int, int>()
        {
            { 1, 8 },
            { 2, 20 },
            { 3, 30 },
            { 4, 40 },
            { 5, 50 },
            { 6, 60 },
            { 7, 70 },
        };

        public Roguelike1EnemyWaves EnemyWaves;

        /// <summary>
        /// Candidate rooms per level, given as 1-based scene numbers that match the
        /// Roguelike01-Room names.
        /// </summary>
        public Dictionary<int, int[]> RoomsByLevel = new Dictionary<int, int[]>()
        {
            { 1, new int[]{1, 5, 8 } },
            { 2, new int[]{2, 4, 7 } },
            { 3, new int[]{3, 6, 10 } },
            { 4, new int[]{ 11, 12, 13} },

            { 5, new int[]{1, 3, 4, 6} },
            { 6, new int[]{2, 5, 7, 8} },
            { 7, new int[]{10, 11, 12} },
        };


        /// <summary>
        /// The Rooms index of the last GetNextRoom pick. At -1, the first call returns Rooms[0].
        /// </summary>
        int prev_room_index = -1;
        List<Roguelike1Room> Rooms = new List<Roguelike1Room>();

        readonly string[] PickupNames =
        {
            "AmmoPickup3", "HealthPickup2", "LivePickup2", "AssaultRiflePickup",
            "HandgunPickup", "HeavyRiflePickup", "ShotgunPickup", "SlotPickup"
        };

        readonly string[] WeaponPickupNames =
        {
            "AssaultRiflePickup", "HandgunPickup", "HeavyRiflePickup", "ShotgunPickup"
        };

        /// <summary>
        /// Pickups from the latest SpawnPickups call, kept so that ReleasePickups can unhook them
        /// and return them.
        /// </summary>
        List<BasePickup> spawned_pickups = new List<BasePickup>();
        List<Enemy> spawned_enemies = new List<Enemy>();


        protected override void Start()
        {
            base.Start();

            LoadNextRoom();
        }
        protected override void LogGameOver()
        {
            LogEvent("roguelike1.game.over");
            base.LogGameOver();
        }
        protected override void OnPlayerDead(LocalPlayer player, int source_id)
        {
            LogEvent("roguelike1.player.dead");
            base.OnPlayerDead(player, source_id);
        }

        private void LogEvent(string event_name)
        {
            // The array alternates names and values. CurrentRoom must already be set, which holds
            // once the start room has been added.
            AnalyticsApi.LogEvent(this.name, event_name, new string[]{"time", Timer.MissionTimeStr, "level", SessionLevel.ToString(), 
                "room", CurrentRoom.gameObject.name, "wave", EnemyWaves.WaveIndex.ToString() });
        }

        public void AddScore(EnemyType enemy_type)
        {
            int score = EmenyScores[enemy_type];
            current_room_score += score;
        }

        public void RoomComplete()
        {
            // Pickups and door opening both wait 2 seconds, through Invoke by method name.
            Invoke("SpawnPickups", 2);
            CurrentRoom.Invoke("OpenDoors", 2);

            current_level_score += current_room_score;

            // Example on level 1, with a target of 8: rooms worth 3 points each bring the level
            // score to 3, then 6, then 9, so the third cleared room levels up and resets both
            // counters.
            if (current_level_score >= LevelScores[SessionLevel])
            {
                SessionLevel++;
                current_level_score = 0;
                current_room_score = 0;

                // With waves defined for levels 1 to 7, clearing level 7 makes SessionLevel 8,
                // which exceeds MaxLevel and ends the game.
                if (SessionLevel > EnemyWaves.MaxLevel) // GAME COMPLETE
                {

                    Invoke("Complete", 1.9f);
                    LogEvent("roguelike1.complete");
                }
                else
                {
                    SoundManager.Play("alarm1", this.Player.transform.position);
                    // SessionLevel has already been raised, so SessionLevel - 1 is the level just
                    // finished, shown for example as 3/7.
                    Roguelike1MissionStateCanvas.ShowLevel("LEVEL UP \n" + (SessionLevel - 1) + "/" + EnemyWaves.MaxLevel);

                    LogEvent("roguelike1.level.up");
                }
            }
            else
            {
                Roguelike1MissionStateCanvas.ShowScore("SCORE: +" + current_room_score + "\n" + current_level_score + "/" + LevelScores[SessionLevel]);
                current_room_score = 0;
            }
        }

        void LoadNextRoom()
        {
            // next room is loaded after current one is started
            // current room is added by using Roguelike1Room class start
            // when last room is loaded the game is started while other rooms are deactivated

            string new_scene = "Roguelike01-Room" + (Rooms.Count + 1);

            Debug.Log(new_scene);



            // Additive loading keeps earlier rooms loaded. Each scene name comes from Rooms.Count
            // + 1 and each load follows the previous AddRoom, so Rooms[i] holds the room from
            // scene i + 1.
            SceneManager.LoadScene(new_scene, LoadSceneMode.Additive);
        }
        public void AddRoom(Roguelike1Room room)
        {
            Rooms.Add(room);

            room.OnExit += Room_OnExit;

            // Only a room of the StartRoom type stays active. All the others stay hidden until
            // Room_OnExit shows them.
            if (room.RoomType == StartRoom)
            {
                CurrentRoom = room;
            }
            else
            {
                room.gameObject.SetActive(false);
            }

            if (Rooms.Count < rooms_count)
            {
                LoadNextRoom();
            }
            else
            {
                // All rooms are in, so weapon pickups appear at the current room's points after 2
                // seconds.
                Invoke("SpawnRandomWeapon", 2);
            }
        }
        private void Room_OnExit(Roguelike1Room room, Roguelike1Door door)
        {
            Fade.FadeOut(() => {

                // The player's offset from the exit trigger is reapplied at the next door's entry
                // point, so crossing keeps the player's relative position. The camera is shifted
                // by the same move.
                var dist = Player.transform.position - door.ExitTrigger.transform.position;

                // set player and camera position
                var next_room = GetNextRoom();
                var next_door = next_room.GetDoorFromOtherSide(door.Direction);
                Debug.Log("next_door " + next_room.gameObject.name + " | next_door " + next_door.gameObject.name);

                Player.transform.position = next_door.EnterPoint.position + dist;
                Player.AlignCamera.Shift(door.ExitTrigger.transform.position, next_door.EnterPoint.position);


                // set flags
                if (room != next_room)
                {
                    // This step is skipped when the next room is the one being left, for example
                    // on the first exit from a start room that is Rooms[0], so that room is not
                    // hidden.
                    room.gameObject.SetActive(false);
                    next_room.gameObject.SetActive(true);
                }

                Fade.FadeIn();

                // Leftover pickups from the room just left are cleared before the new room's doors
                // close and its wave spawns.
                ReleasePickups();

                CurrentRoom = next_room;
                CurrentRoom.CloseDoors();

                SpawnEnemy();
            });
        }

        public Roguelike1Room GetNextRoom()
        {
            int index = 0;
            if (prev_room_index > -1)
            {
                // Example on level 1: entries 1, 5 and 8 give indices 0, 4 and 7. With
                // prev_room_index at 4, draws repeat until 0 or 7 comes up.
                var indexes = RoomsByLevel[SessionLevel];
                while (true)
                {
                    int i = UnityEngine.Random.Range(0, indexes.Length);
                    index = indexes[i] - 1;
                    if (index != prev_room_index)
                        break;
                }
            }
            prev_room_index = index;

            return Rooms[index];
        }


        private void SpawnRandomWeapon()
        {
            SpawnPickups(WeaponPickupNames);
        }

        public void SpawnPickups()
        {
            SpawnPickups(PickupNames);
        }
        public void SpawnPickups(string[] pickup_names)
        {
            var used_ids = new List<int>();

            // CurrentRoom needs at least one pickup point for this sound.
            SoundManager.Play("enemy_PatrolMech_ShootMissile", CurrentRoom.PickupPoints[0].position);
            foreach (var point in CurrentRoom.PickupPoints)
            {
                // Redraws until an unused index comes up, so each point gets a different pickup. A
                // room must have no more points than there are names (eight here, or four for
                // weapons), or this loop never ends.
                int i = UnityEngine.Random.Range(0, pickup_names.Length);
                while (used_ids.Contains(i))
                {
                    i = UnityEngine.Random.Range(0, pickup_names.Length);
                }
                used_ids.Add(i);

                var pickup_name = pickup_names[i];
                var pickup = (BasePickup)PoolManager.Pool(pickup_name);
                pickup.OnTouch += Pickup_OnTouch;
                pickup.Activate(point.position, Quaternion.identity);
                spawned_pickups.Add(pickup);

                // Amounts scale with level and are set after Activate. On level 3, for example,
                // ammo gives 150 and health gives 9.
                if (pickup is AmmoPickup)
                    (pickup as AmmoPickup).AmmoCount = SessionLevel * 50;
                else if (pickup is HealthPickup)
                    (pickup as HealthPickup).Count = SessionLevel * 3;

                SpawnPickupFx(point.position + Vector3.up);
            }
        }

        private void SpawnPickupFx(Vector3 pos)
        {
            PoolManager.Pool("WeaponPickupFX", pos, Quaternion.identity);
        }

        private void SpawnPickupFx2(Vector3 pos)
        {
            PoolManager.Pool("WeaponPickupFX2", pos, Quaternion.identity);
        }

        private void Pickup_OnTouch(BasePickup pickup)
        {
            SpawnPickupFx2(pickup.transform.position + Vector3.up);
            // Touching any one pickup clears the whole set 0.1 seconds later.
            Invoke("ReleasePickups", 0.1f);
        }

        public void ReleasePickups()
        {
            // release pickups
            foreach (var pickup in spawned_pickups)
            {
                // Unhooking before Release stops a pooled pickup that is handed out again from
                // raising this handler twice.
                pickup.OnTouch -= Pickup_OnTouch;
                pickup.Release();
            }

            spawned_pickups.Clear();
        }
        private void SpawnEnemy()
        {
            var wave = EnemyWaves.GetWave(SessionLevel, CurrentRoom.EnemyTypes);
            // With no fitting wave nothing spawns, so Enemy_Destroyed never calls RoomComplete for
            // this room.
            if (wave == null)
            {
                Debug.LogError("Wave not defined: " + SessionLevel);
                return;
            }

            foreach (var enemy in wave)
            {
                for (int i = 0; i < enemy.Value; i++)
                {
                    var point = GetPointForEnemy(enemy.Key);
                    // The pool key is the enum name. Each enemy gets its own random spawn point,
                    // so several enemies may share one point.
                    var e = (Enemy)PoolManager.Pool(enemy.Key.ToString(), point.transform.position, point.transform.rotation);
                    spawned_enemies.Add(e);
                    e.Destroyed += Enemy_Destroyed;
                }
            }
        }
        /// <summary>
        /// Unsubscribes first, so this spawn cannot trigger the handler again. The score counts
        /// even for an enemy that is not in the list, and the room completes when the list empties.
        /// </summary>
        private void Enemy_Destroyed(Enemy enemy)
        {
            enemy.Destroyed -= Enemy_Destroyed;
            AddScore(enemy.EnemyType);

            if (spawned_enemies.Contains(enemy))
                spawned_enemies.Remove(enemy);

            if (spawned_enemies.Count == 0)
                RoomComplete();
        }

        /// <summary>
        /// Choose a random spawn point of the current room that allows the enemy type
        /// </summary>
        private Roguelike1EnemySpawnPoint GetPointForEnemy(EnemyType type)
        {
            // Keeps drawing until it finds a point whose EnemyTypeList holds the type. The room
            // therefore needs at least one such point, with its list already initialized.
            Roguelike1EnemySpawnPoint point = null;

            do
            {
                int index = UnityEngine.Random.Range(0, CurrentRoom.SpawnPoints.Length);
                point = CurrentRoom.SpawnPoints[index];

            } while (!point.EnemyTypeList.Contains(type));

            return point;
        }

        /// <summary>
        /// Returns to the pool any enemies still in spawned_enemies when the session object is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            // despawn enemies
            foreach (var enemy in spawned_enemies)
            {
                enemy.Release();
            }
        }
    }
}
