/*
 * Tests of the mission game sessions: a mission with lives and an exit, the two survival modes
 * with their waves and scores, the roguelike rooms, a challenge room and the reset to the first
 * level. Each test builds a scene by hand. Mission loads the named scene and puts the player's
 * pool, input, camera and floor into it, then the session. The test then sets the session's fields
 * and adds its own objects, and Load adds the body spawn and wakes everything together. Walk
 * teleports the player and gives triggers three frames. Kill and KillEnemies end fights at once.
 * Scene changes and loads show up as the active scene name or as lines in Log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Oblerio.Tests
{
    public class MissionTests : Scene
    {
        /// <summary>
        /// Objects created with Put during the current test, kept so Load can activate them all at
        /// once.
        /// </summary>
        readonly List<GameObject> scene = new List<GameObject>();

        static T Off<T>() where T : Component
        {
            // Created inactive, so nothing starts up until it is activated.
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        // An object of the scene being built: all wake in Load, once all exist, as when a scene loads.
        T Put<T>() where T : Component
        {
            var c = Off<T>();
            scene.Add(c.gameObject);
            return c;
        }

        /// <summary>
        /// The body spawn is put last, after the session and every object the test added.
        /// </summary>
        void Load()
        {
            Put<PlayerBodySpawn>();
            // Every object is marked active before any is activated, so when one starts up it
            // already finds the others active.
            scene.ForEach(go => go.active_self = true);
            scene.ForEach(Engine.Activate);
            // Ten frames let the player body spawn and the session begin.
            Frames(10);
        }

        static GameObject Child(Transform parent, string name, Vector3 pos)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            return go;
        }

        static Transform Point(float x, float z) => Child(null, "Point", new Vector3(x, 1, z)).transform;

        static T Part<T>(Component parent) where T : Component => Child(parent.transform, typeof(T).Name, Vector3.zero).AddComponent<T>();

        // The player's part of a mission scene (pool, input, camera, floor), then the session; Load adds the body spawn.
        T Mission<T>(string name) where T : Component
        {
            SceneManager.LoadScene(name);
            Frames(1);
            // Actions left over from an earlier test are cleared before this scene's input is
            // created.
            PlayerInput.actions.Clear();
            Put<PoolManager>();
            Put<TpsStandalonePlayerInput>();
            Put<CameraSpawn>();
            var floor = Put<BoxCollider>();
            floor.size = new Vector3(10000, 1, 10000);
            // The floor is 1 unit thick and centred at y = -0.5, so its top face lies at y = 0,
            // where the player stands.
            floor.transform.position = Vector3.down / 2;
            return Put<T>();
        }

        /// <summary>
        /// A hit of 100 from an enemy shot, used to end the player's life.
        /// </summary>
        static void Kill(LocalPlayer player) => player.Health.ApplyHit(0, HitSourceType.EnemyShoot, Vector3.zero, Vector3.forward, Vector3.zero, 100);

        /// <summary>
        /// ToList takes a snapshot first, so enemies that die during the loop do not disturb it.
        /// </summary>
        static void KillEnemies() => Object.FindObjectsOfType<Enemy>().ToList().ForEach(e => e.OnDead());

        static void Walk(Component player, Vector3 to)
        {
            player.transform.position = to;
            // Three frames give trigger and pickup checks time to see the new position.
            Frames(3);
        }

        [Fact]
        public void J24_Mission_spends_a_life_then_completes_at_the_exit_with_a_level_up()
        {
            // The stored level is 3 and there are two lives. The exit is a trigger at z = 20 with
            // green as its second colour.
            MissionStats.SetLevel("Mission24", 3);
            var session = Mission<MissionGameSession>("Mission24");
            session.UseMissionLevel = true;
            session.LifeCount = 2;
            var exit = Put<MissionExit>();
            exit.Image = exit.gameObject.AddComponent<Image>();
            exit.Color2 = Color.green;
            exit.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            exit.transform.position = new Vector3(0, 1, 20);
            Load();
            Frames(50);
            Kill(session.Player);
            Frames(240);
            // After the first death and 240 frames, one life is left and the player is back in
            // play.
            Assert.Equal(1, session.LifeCount);

            // At z = 19.5 the player reaches the exit trigger, whose unit box spans z 19.5 to
            // 20.5.
            Walk(session.Player, new Vector3(0, 0, 19.5f));
            Assert.Equal(Color.green, exit.Image.color);
            Assert.Equal("MissionComplete", SceneManager.GetActiveScene().name);
            Assert.Equal(3, session.CompleteParams.Level);
            // The mission completes at stored level 3 and reports a new level of 4.
            Assert.Equal(4, session.CompleteParams.NewLevel);
            Assert.InRange(session.CompleteParams.Time, 5f, 5.2f);
        }

        [Fact]
        public void J24_Mission_last_life_runs_game_over_and_lowers_the_level_if_enabled()
        {
            MissionStats.SetLevel("Mission24b", 2);
            GameConfig.Data.EnableMissionLevelDown = true;
            var session = Mission<MissionGameSession>("Mission24b");
            session.UseMissionLevel = true;
            session.LifeCount = 1;
            Load();
            Kill(session.Player);
            // The flag is turned off right after the kill, yet the level still drops to 1. So the
            // level change is already settled at the death.
            GameConfig.Data.EnableMissionLevelDown = false;
            Frames(170);
            // The game over waits: the scene is unchanged after 170 frames and is GameOver by 190.
            Assert.Equal("Mission24b", SceneManager.GetActiveScene().name);
            Frames(20);
            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
            Assert.Equal(1, session.CompleteParams.NewLevel);
            Assert.Contains("LevelDown: 1 | Mission24b", Log);
        }

        [Fact]
        public void J25_Survive01_ammo_starts_the_level_kills_drop_points_and_the_total_completes_it()
        {
            MissionStats.SetLevel("Survive01", 1);
            var session = Mission<Survive01GameSession>("Survive01");
            session.UseMissionLevel = true;
            session.DropPrefabName = "PointPickup";
            // Three enemy points and two levels are set. The ammo pickup respawns with interval
            // 100, and taking it activates the flyer spawner through SurviveMissionStart.
            session.EnemySpawnPoints = new[] { Point(0, 40), Point(35, -20), Point(-35, -20) };
            session.Levels = new Survive01Level[] { Off<Survive01Level01>(), Off<Survive01Level02>() };
            var ammo = Put<AmmoPickupSpawner>();
            ammo.gameObject.AddComponent<AutoSpawnPickup>().Interval = 100;
            ammo.transform.position = Vector3.forward * 5;
            session.AmmoPickupSpawners = new[] { ammo };
            var flyers = Off<Survive01BaseEnemySpawner>();
            flyers.PrefabName = "Flyer01";
            ammo.gameObject.AddComponent<SurviveMissionStart>().ActivateGameObjects = new[] { flyers.gameObject };
            var counter = Put<SurvivePointPickupCounterCanvas>();
            counter.text = counter.gameObject.AddComponent<Text>();
            counter.image = counter.gameObject.AddComponent<Image>();
            Load();
            // The point counter starts at 0 of a 60-point total.
            Assert.Equal("0/60", counter.text.text);

            Walk(session.Player, ammo.transform.position);
            // Walking onto the ammo takes it, which starts the level.
            Assert.False(ammo.gameObject.activeSelf);
            Frames(60);
            Assert.Equal(3, Object.FindObjectsOfType<Enemy>().Length); // the level's Enemy03 and buzzer, the spawner's flyer
            // Each round kills every enemy, collects the dropped point pickups, returns to the
            // origin and waits 60 frames. It stops once the scene is no longer Survive01, or after
            // 100 rounds.
            for (int k = 0; k < 100 && SceneManager.GetActiveScene().name == "Survive01"; k++)
            {
                KillEnemies();
                Frames(2);
                foreach (var point in Object.FindObjectsOfType<PointPickup>())
                    Walk(session.Player, point.transform.position);
                Walk(session.Player, Vector3.zero);
                Frames(60);
            }
            Assert.Equal("MissionComplete", SceneManager.GetActiveScene().name);
            // The counter reads 60 of 60 and the stored level has gone from 1 to 2.
            Assert.StartsWith("6", counter.text.text);
            Assert.Equal(2, MissionStats.GetLevel("Survive01"));
        }

        [Fact]
        public void J25_Survive01_spawns_its_enemies_at_its_one_point_though_near_the_player()
        {
            var session = Mission<Survive01GameSession>("Survive01");
            // The only spawn point is at z = 10, close to the player at the origin. The level and
            // the flyer spawner are activated by hand, since no ammo pickup starts them.
            session.EnemySpawnPoints = new[] { Point(0, 10) };
            session.Levels = new Survive01Level[] { Off<Survive01Level02>() };
            session.AmmoPickupSpawners = new AmmoPickupSpawner[0];
            var flyers = Off<Survive01BaseEnemySpawner>();
            flyers.PrefabName = "Flyer01";
            Load();
            session.Levels[0].gameObject.SetActive(true);
            flyers.gameObject.SetActive(true);
            // The 90 frames must finish within 5 seconds on another thread, so spawning near the
            // player cannot hold up the frames.
            Assert.True(Task.Run(() => Frames(90)).Wait(5000));
            Assert.Equal(3, Object.FindObjectsOfType<Enemy>().Length); // the level's Enemy03 and buzzer, the spawner's flyer
        }

        Survive02GameSession Survive02()
        {
            var session = Mission<Survive02GameSession>("Survive02");
            // One life, an ammo spawner at z = 5 that spawns on load, one enemy point and four
            // turret points one unit around the origin.
            session.LifeCount = 1;
            session.gameObject.AddComponent<Survive02CompleteSequence>();
            session.gameObject.AddComponent<Survive02GameOverSequence>();
            session.AmmoSpawner = Child(session.transform, "Ammo", Vector3.forward * 5).AddComponent<AmmoPickupSpawnerOnEmpty>();
            session.AmmoSpawner.SpawnOnLoad = true;
            session.EnemySpawnPoints = new[] { Point(0, 40) };
            session.TurretSpawnPoints = new[] { Point(1, 0), Point(-1, 0), Point(0, 1), Point(0, -1) };
            var score = Put<Survive02ScoreCounter>();
            score.gameObject.AddComponent<Canvas>();
            score.gameObject.AddComponent<Text>();
            score.WaveChangeFX = score.gameObject.AddComponent<ParticleSystem>();
            var canvas = Put<Survive02CompleteCanvas>();
            canvas.Canvas = canvas.gameObject.AddComponent<Canvas>();
            canvas.CompleteText = Part<Text>(canvas);
            canvas.GameOverText = Part<Text>(canvas);
            canvas.ResultText = Part<Text>(canvas);
            canvas.ProgressImage = Part<Image>(canvas);
            Load();
            // Eighty frames let the player spawn and the ammo appear before the test walks to it.
            Frames(80);
            return session;
        }

        [Fact]
        public void J26_Survive02_ammo_starts_waves_kills_score_and_game_over_shows_the_result_until_Click()
        {
            var session = Survive02();
            var score = Object.FindObjectOfType<Survive02ScoreCounter>();
            Walk(session.Player, session.AmmoSpawner.transform.position);
            Walk(session.Player, Vector3.zero);
            // Three rounds of 250 frames and a kill of every enemy. After the 5 kills the score
            // shows 5 and the wave count has moved to 4.
            for (int k = 0; k < 3; k++)
            {
                Frames(250);
                KillEnemies();
            }
            Frames(2);
            Assert.Equal("Wave: 04\nScore: 05", score.GetComponent<Text>().text);

            Kill(session.Player);
            Frames(360);
            var canvas = Object.FindObjectOfType<Survive02CompleteCanvas>();
            Assert.True(canvas.Canvas.enabled && canvas.GameOverText.enabled && !canvas.CompleteText.enabled);
            // The result lists the 3 finished waves, not the wave running at the player's death.
            Assert.StartsWith("Waves - 03\nScore - 05\nTime - 0:", canvas.ResultText.text);
            Input.SetButton("Click", true);
            // Click is held for 70 frames before the scene is checked, and the game over then
            // leads to the GameOver scene with the time scale at 1.
            Frames(70);
            Input.SetButton("Click", false);
            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void J25_Survive01_wave_spawns_its_turrets_and_missiles_and_completes_when_they_die()
        {
            var session = Survive02(); // a scene with the Survive02 score counter that the wave's kills go to
            // The wave uses the session's spawn points and runs its coroutines through the
            // session's StartCoroutine.
            var wave = new Survive01Level.EnemyWave { SpawnPoints = session.EnemySpawnPoints, StartCoroutine = session.StartCoroutine };
            int completed = 0;
            wave.AddTurret(EnemyType.Turret01, 1).AddMissile(EnemyType.Enemy03, 1).OnComplete += w => completed++;
            wave.SpawnWave(1);
            Frames(120);
            // One turret and one missile give two enemies. Killing both fires OnComplete exactly
            // once.
            Assert.Equal(2, Object.FindObjectsOfType<Enemy>().Length);
            KillEnemies();
            Frames(2);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void J26_Survive02_wave_of_more_turrets_than_points_and_a_missile_completes_when_the_spawned_ones_die()
        {
            var session = Survive02();
            new Survive02EnemyWave(session).AddTurret(EnemyType.Turret01, 6).AddMissile(EnemyType.Enemy03, 1).SpawnWave(1);
            Frames(600);
            // Six turrets are asked for but only four turret points exist, so only four turret
            // enemies spawn. With the missile, their kills make a score of 5.
            Assert.Equal(4, Object.FindObjectsOfType<Enemy07>().Length);
            KillEnemies();
            Frames(2);
            Assert.Equal(5, Object.FindObjectOfType<Survive02ScoreCounter>().Score);
            Assert.Contains("Level: 1", Log);
        }

        // A room as its scene holds it: four doors with exit triggers, two enemy spawn points.
        static void Room(int n)
        {
            var room = Off<Roguelike1Room>();
            room.name = "Room" + n;
            // Rooms are 100 units apart on the x axis, so their doors and triggers never overlap.
            room.transform.position = Vector3.right * n * 100;
            var sides = new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right }; // Front, Back, Left, Right
            for (int d = 0; d < 4; d++)
            {
                var door = Child(room.transform, "Door", sides[d] * 20).AddComponent<Roguelike1Door>();
                // The index is cast to the door direction, so the sides array must keep the enum's
                // order.
                door.Direction = (Roguelike1Door.DoorDirection)d;
                door.Door = Child(door.transform, "Wall", Vector3.zero).transform;
                // The enter point is 3 units inside the door, towards the room centre, and the
                // exit trigger is 2 units outside it. Only the Player tag passes the trigger.
                door.EnterPoint = Child(door.transform, "Enter", sides[d] * -3).transform;
                door.ExitTrigger = Child(door.transform, "Exit", sides[d] * 2).AddComponent<TriggerProxy>();
                door.ExitTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                door.ExitTrigger.TagFilter = "Player";
            }
            Child(room.transform, "Spawn", Vector3.left * 5).AddComponent<Roguelike1EnemySpawnPoint>();
            Child(room.transform, "Spawn", Vector3.right * 5).AddComponent<Roguelike1EnemySpawnPoint>();
            // Room n gets room type n - 1, so Room1 has the first type.
            room.RoomType = (Roguelike1RoomType)(n - 1);
            room.PickupPoints = new[] { -6, -2, 2, 6 }.Select(x => Child(room.transform, "Reward", new Vector3(x, 0, -10)).transform).ToArray();
            room.EnemyTypes = new List<EnemyType>();
            // Activated last, so the room starts up with its doors, spawn points and reward points
            // already present.
            room.gameObject.SetActive(true);
        }

        [Fact]
        public void J27_Roguelike1_loads_13_rooms_and_each_exit_leads_to_a_wave_and_a_reward_in_a_room_of_the_level()
        {
            var session = Mission<Roguelike1GameSession>("Roguelike01");
            session.EnemyWaves = session.gameObject.AddComponent<Roguelike1EnemyWaves>();
            var canvas = Put<Roguelike1MissionStateCanvas>();
            canvas.Canvas = canvas.gameObject.AddComponent<Canvas>();
            canvas.LevelText = Part<Text>(canvas);
            canvas.ScoreText = Part<Text>(canvas);
            canvas.AnimationSpeed = 5;
            Load();
            // The session logs an additive load for each of the 13 room scenes. The test builds
            // each room right after its log line and gives it a frame.
            for (int n = 1; n <= 13; n++)
            {
                Assert.Contains("Load scene Roguelike01-Room" + n + " (additive)", Log);
                Room(n);
                Frames(1);
            }
            Assert.Equal("Room1", session.CurrentRoom.name);
            // Once all 13 rooms are built, the session keeps only Room1 active.
            Assert.Single(Object.FindObjectsOfType<Roguelike1Room>());
            Frames(120);
            Assert.Equal(4, Object.FindObjectsOfType<WeaponPickup>().Length); // the start room's weapons

            var rooms = new List<string>();
            var w = session.Player.GetComponent<WeaponManagerLocal>();
            // Lives, weapon slots, the current weapon's name, ammo and health. Any reward taken
            // changes at least one of these.
            string State() => $"{session.LifeCount} {w.Slots.Count} {w.CurrentSlot.Weapon.name} {w.AmmoCount} {session.Player.Health.HealthAmount}";
            // Up to nine rooms are passed through the front door while the session is still on
            // level 1.
            for (int k = 0; k < 9 && session.SessionLevel == 1; k++)
            {
                Walk(session.Player, session.CurrentRoom.Doors[Roguelike1Door.DoorDirection.Front].ExitTrigger.transform.position);
                rooms.Add(session.CurrentRoom.name);
                // All exits close while the room's wave is fought, and all reopen 180 frames after
                // the kill.
                Assert.DoesNotContain(session.CurrentRoom.Doors.Values, d => d.ExitTrigger.enabled);
                Frames(60);
                KillEnemies();
                Frames(180);
                Assert.All(session.CurrentRoom.Doors.Values, d => Assert.True(d.ExitTrigger.enabled));
                // The room's reward: four pickups pooled; the player takes one (not the weapon held) and the rest go.
                var rewards = Object.FindObjectsOfType<BasePickup>();
                Assert.Equal(4, rewards.Select(p => p.name).Distinct().Count());
                var state = State();
                // The reward taken is any pickup other than a weapon pickup of the weapon held.
                // Non-weapon pickups compare null with the held type, so they qualify.
                Walk(session.Player, rewards.First(p => (p as WeaponPickup)?.WeaponType != w.CurrentSlot.Weapon.WeaponType).transform.position);
                Frames(10);
                Assert.NotEqual(state, State());
                // Once one reward is taken, none of the four pickups is active.
                Assert.DoesNotContain(rewards, p => p.IsActive);
            }
            Assert.Equal(2, session.SessionLevel);
            // Every room visited on level 1 is one of Room1, Room5 or Room8.
            Assert.All(rooms, r => Assert.Contains(r, new[] { "Room1", "Room5", "Room8" }));
            Assert.Equal("LEVEL UP \n1/7", canvas.LevelText.text);
            Assert.DoesNotContain(Log, l => l.Contains("Exception") || l.Contains("ContainsKey"));
        }

        [Fact]
        public void J27_Roguelike1EnemyWaves_gives_the_one_wave_that_fits_again_and_none_when_none_fits()
        {
            var waves = Add<Roguelike1EnemyWaves>();
            Frames(1);
            // With only Enemy15 allowed, a single level 1 wave fits.
            var types = new List<EnemyType> { EnemyType.Enemy15 }; // level 1: one buzzer, three flyers or one Enemy15
            Roguelike1EnemyWaves.EnemyWave Get()
            {
                // Each call runs on a task with a 2 second limit, so a search that finds no wave
                // must still return.
                var get = Task.Run(() => waves.GetWave(1, types));
                Assert.True(get.Wait(2000));
                return get.Result;
            }
            // The same fitting wave comes back on every call. With no types allowed the result is
            // null.
            Assert.Same(Get(), Get());
            types.Clear();
            Assert.Null(Get());
        }

        [Fact]
        public void J27_RoguelikeChallenge_locks_its_doors_until_its_buzzers_die()
        {
            var challenge = Mission<RoguelikeChallenge>("Challenge");
            challenge.EnterTrigger = Child(challenge.transform, "Enter", new Vector3(0, 1, 10)).AddComponent<TriggerProxy>();
            challenge.EnterTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            challenge.Doors = new[] { Child(challenge.transform, "Door", Vector3.zero).transform };
            challenge.EnemySpawnPoints = new[] { Point(5, 20), Point(-5, 20) };
            Load();
            var door = challenge.Doors[0].gameObject;
            // The door starts inactive, which leaves the way open.
            Assert.False(door.activeSelf);

            Walk(Object.FindObjectOfType<LocalPlayer>(), new Vector3(0, 0, 10));
            // Stepping into the enter trigger activates the door and spawns two Enemy05s, one for
            // each spawn point.
            Assert.True(door.activeSelf);
            Assert.Equal(2, Object.FindObjectsOfType<Enemy05>().Length);
            KillEnemies();
            Frames(60);
            // The door stays shut for 60 frames after the kills and is gone by 100.
            Assert.True(door.activeSelf);
            Frames(40);
            Assert.False(door.activeSelf);
        }

        [Fact]
        public void J27_ResetToFirstLevel_stays_one_object_and_loads_level_1_on_both_buttons()
        {
            Add<ResetToFirstLevel>();
            Frames(5);
            // After five frames there is still one ResetToFirstLevel.
            Assert.Single(Object.FindObjectsOfType<ResetToFirstLevel>());
            // JoystickButton10 and JoystickButton11 are held together for one frame, which returns
            // the game to MainMenu.
            Input.SetKey(KeyCode.JoystickButton10, true);
            Input.SetKey(KeyCode.JoystickButton11, true);
            Frames(1);
            Input.SetKey(KeyCode.JoystickButton10, false);
            Input.SetKey(KeyCode.JoystickButton11, false);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }
}
