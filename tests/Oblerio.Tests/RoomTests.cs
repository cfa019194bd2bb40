/*
 * Builds room-based game modes in code and checks how rooms, doors, sections and spawners react to
 * the player. Put adds a component on a new object: either an inactive root kept in the scene
 * list, or a child of an existing component. Wake activates the listed roots and empties the list,
 * so one test can wake several waves of objects. Load puts a camera, a floor, a spawn point at the
 * origin, whatever its setup callback puts and the player spawn, then wakes them and returns the
 * LocalPlayer. The pool and input are put only when no PoolManager instance exists yet.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Oblerio.Tests
{
    public class RoomTests : Scene
    {
        /// <summary>
        /// Roots waiting for the next Wake.
        /// </summary>
        readonly List<GameObject> scene = new List<GameObject>();

        public RoomTests()
        {
            PlayerBodySpawn.Prefab = null;
        }

        // An object of the scene being built: a root that Wake wakes as a loaded scene does, or a child of parent.
        T Put<T>(Vector3 pos = default, Component parent = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.position = pos;
            // parent is tested as a Unity object, so a destroyed component counts as no parent.
            // Children keep pos as their world position and are not deactivated: they wake
            // together with their root.
            if (parent)
                go.transform.SetParent(parent.transform, true);
            else
            {
                go.SetActive(false);
                scene.Add(go);
            }
            return go.AddComponent<T>();
        }

        static Vector3 V(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        static void Near(Vector3 at, Component c)
        {
            // Positions count as matching within 0.1 units.
            Assert.True(Vector3.Distance(at, c.transform.position) < 0.1f);
        }

        static bool Hit(IHitHandler target, HitSourceType source, int amount)
        {
            // Returns whatever ApplyHit returns. The tests expect true only from the hit that
            // destroys, kills or captures.
            return target.ApplyHit(0, source, Vector3.zero, Vector3.forward, Vector3.zero, amount);
        }

        void Wake()
        {
            scene.ForEach(go => go.active_self = true);
            scene.ForEach(Engine.Activate);
            // Clearing the list means a later Wake only touches objects put since this one.
            scene.Clear();
        }

        // A scene: pool and input (kept across loads), camera, a floor, a spawn point, what setup puts, the player's spawn.
        LocalPlayer Load(System.Action setup)
        {
            // A second Load in the same test, as in J29, finds the pool already present and puts
            // no second pool or input.
            if (!PoolManager.Instance)
            {
                Put<PoolManager>();
                Put<TpsStandalonePlayerInput>();
            }
            Put<CameraSpawn>(V(1, 2.8f, -4));
            // A 100-unit cube centred 50 below the origin, so its top forms the floor at y 0.
            Put<BoxCollider>(Vector3.down * 50f).size = Vector3.one * 100f;
            // The spawn point stays at the origin, which is where the respawn checks expect the
            // player.
            new GameObject("SpawnPoint").tag = "SpawnPoint";
            setup();
            Put<PlayerBodySpawn>();
            Wake();
            Frames(5);
            return Object.FindObjectOfType<LocalPlayer>();
        }

        /// <summary>
        /// The core has Health 3. An enemy hit of 5 and a player hit of 2 come first, then after a
        /// 70-frame pause a hit of 2 does not capture the room but a hit of 1 does. Capture hides
        /// the core, raises RespawnSequence's RestoreHealth to 10 + 5 = 15, adds 4 to the player's
        /// 10 for 14, and drops ammo at the ammo spawner's (2, 0, 20).
        /// </summary>
        [Fact]
        public void J28_DominateRoom_captured_with_its_core_drops_ammo_and_the_player_respawns()
        {
            DominateRoom room = null;
            DominateCore core = null;
            var player = Load(() =>
            {
                Put<DominateGameSession>().gameObject.AddComponent<DominateRespawnSequence>();
                room = Put<DominateRoom>(V(0, 0, 20));
                room.CoreSettings = new DominateRoom.CoreSettingsClass { Health = 3, ShieldRestoreTimeout = 1, IncreasePlayerMaxHealth = 5, AddPlayerHealth = 4 };
                core = Put<DominateCore>(V(0, 1, 20), room);
                Put<DominateAmmoSpawner>(V(2, 0, 20), room);
                Put<DominateEnemySpawner>(V(-2, 0, 20), room);
            });
            // The room's single DominateEnemySpawner is already counted in the log right after
            // Load.
            Assert.Contains("[EnemySpawners] DominateRoom: 1", Log);

            Hit(core, HitSourceType.EnemyShoot, 5);
            Hit(core, HitSourceType.PlayerShoot, 2);
            Frames(70);
            Assert.False(Hit(core, HitSourceType.PlayerShoot, 2));
            Assert.True(Hit(core, HitSourceType.PlayerShoot, 1));
            Assert.True(room.IsCaptured);
            Assert.False(core.gameObject.activeSelf);
            Assert.Equal(15, Object.FindObjectOfType<RespawnSequence>().RestoreHealth);
            Assert.Equal(14, player.Health.HealthAmount);
            var ammo = Object.FindObjectOfType<AmmoPickup>();
            Assert.Equal(V(2, 0, 20), ammo.transform.position);

            // Restore brings the core back and hides the ammo that was dropped.
            room.Restore();
            Assert.True(core.gameObject.activeSelf);
            Assert.False(ammo.gameObject.activeSelf);

            // The player is moved off the spawn point before the hit of 99, so its return to the
            // origin with health 10 after 220 frames shows a respawn.
            player.transform.position = V(5, 0, 5);
            Hit(player.Health, HitSourceType.EnemyShoot, 99);
            Frames(220);
            Near(Vector3.zero, player);
            Assert.Equal(10, player.Health.HealthAmount);
        }

        // A room scene's root: a LinkedWorldRoom with one door at x leading to to_room's to_door.
        LinkedWorldRoom LinkedRoom(float x, string door, string to_room, string to_door)
        {
            // The room is a root, so it and its door wait for the next Wake. Every other part is a
            // child of the door.
            var room = Put<LinkedWorldRoom>();
            var d = Put<LinkedWorldDoor>(V(x, 0, 0), room);
            d.name = door;
            d.Target = new LinkedWorldDoor.LinkedWorldDoorTarget { Room = to_room, Door = to_door };
            d.EnterPoint = d.transform;
            // The door's blocking collider sits at (x, 1, 0) and its exit trigger 2 further along
            // x, so moving the player to x + 2 triggers the exit.
            d.Door = Put<BoxCollider>(V(x, 1, 0), d).transform;
            d.ExitTrigger = Put<TriggerProxy>(V(x + 2, 0, 0), d);
            d.ExitTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return room;
        }

        /// <summary>
        /// On Load the session asks for LinkedWorld-Room1 additively. While no room exists, ammo
        /// set to 0 stays at 0 for 100 frames. Once room1 wakes, its East door object is inactive
        /// and LinkedWorldAmmoRestore raises ammo to its MinAmmo of 2 within 130 frames.
        /// </summary>
        [Fact]
        public void J29_LinkedWorld_takes_the_player_through_doors_and_restores_ammo()
        {
            LinkedWorldGameSession session = null;
            var player = Load(() => (session = Put<LinkedWorldGameSession>()).gameObject.AddComponent<LinkedWorldAmmoRestore>().MinAmmo = 2);
            int deaths = 0;
            session.OnLocalPlayerDead += p => deaths++;
            Assert.Contains("Load scene LinkedWorld-Room1 (additive)", Log);
            player.Shoot.SetAmmo(0);
            Frames(100);
            Assert.Equal(0, player.Shoot.AmmoCount);

            var room1 = LinkedRoom(10f, "East", "Room2", "West");
            Wake();
            Assert.False(room1.Doors["East"].Door.gameObject.activeSelf);
            Frames(130);
            Assert.Equal(2, player.Shoot.AmmoCount);

            // x 12 is room1's East exit trigger (10 + 2). The session logs the move to Room2's
            // West door and asks for that scene. The test then destroys room1 and builds Room2
            // itself, after which the player must stand at (30, 0, 0.5).
            player.transform.position = V(12, 0, 0.5f);
            Frames(2);
            Assert.Contains("GoTo: Room2 | West", Log);
            Assert.Contains("Load scene LinkedWorld-Room2 (additive)", Log);
            Object.Destroy(room1.gameObject);
            LinkedRoom(30f, "West", "Room1", "East");
            Wake();
            Near(V(30, 0, 0.5f), player);

            // A hit of 99 must raise OnLocalPlayerDead exactly once.
            Hit(player.Health, HitSourceType.EnemyShoot, 99);
            Assert.Equal(1, deaths);
        }

        /// <summary>
        /// LinkedWorldGameSession1 is woken on its own and asks for LinkedWorld-Room1, then each
        /// Load builds the room that was asked for. Leaving by Room1's East exit asks for Room2 and
        /// destroys the player. The second Load keeps the existing pool and makes a new player,
        /// which lands at Room2's West door. No log line may mention an exception.
        /// </summary>
        [Fact]
        public void J29_LinkedWorldGameSession1_gets_its_rooms()
        {
            Put<LinkedWorldGameSession1>();
            Wake();
            Frames(1);
            Assert.Contains("Load scene LinkedWorld-Room1", Log);
            var player = Load(() => LinkedRoom(10f, "East", "Room2", "West"));
            Frames(10);

            player.transform.position = V(12, 0, 0.5f);
            Frames(2);
            Assert.Contains("Load scene LinkedWorld-Room2", Log);
            Assert.False(player);
            player = Load(() => LinkedRoom(30f, "West", "Room1", "East"));
            Frames(10);
            Near(V(30, 0, 0.5f), player);
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
        }

        /// <summary>
        /// Two PointPickups under the CollectRoom set its counter to 0/2. Standing on one gives 1/2
        /// and leaves the door at y 1. The second gives 2/2 and, at OpenSpeed 2, raises the door to
        /// between 5 and 5.1 within 125 frames.
        /// </summary>
        [Fact]
        public void J30_CollectRoom_counts_points_and_opens_its_door_gates_and_lazers_keep_their_distance()
        {
            DoorController door = null;
            GateTrigger gate = null;
            Text text = null;
            var player = Load(() =>
            {
                Put<CollectGameSession>();
                var room = Put<CollectRoom>();
                foreach (float x in new[] { -4f, 4f })
                    Object.Instantiate(Resources.Load<GameObject>("PointPickup"), V(x, 0.5f, 10), Quaternion.identity, room.transform);
                door = Put<DoorController>(V(0, 0, 20), room);
                door.DoorObject = Put<BoxCollider>(V(0, 1, 20), door).transform;
                door.OpenSpeed = 2f;
                var canvas = Put<PointCounterCanvas>(default, room);
                text = Put<Text>(default, canvas);
                Put<Image>(default, canvas);
                gate = Put<GateTrigger>(V(0, 0, 30));
                gate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                // The gates start 2 apart, at x 1 and -1. With Distance 2 and Speed 2, after 90
                // frames in the trigger they must be 6 to 6.2 apart, each having moved 2 outward.
                gate.LeftGate = Put<BoxCollider>(V(1, 1, 30), gate).transform;
                gate.RightGate = Put<BoxCollider>(V(-1, 1, 30), gate).transform;
                gate.Speed = gate.Distance = 2f;
                var lazer = Put<Collect3LazerDamage>(V(0, 1, -40));
                lazer.gameObject.AddComponent<LineRenderer>();
                lazer.LazerDamageParticles = new GameObject().transform;
                lazer.MaxCastDistance = 15f;
            });
            Assert.Equal("0/2", text.text);

            player.transform.position = V(-4, 0, 10);
            Frames(5);
            Assert.Equal("1/2", text.text);
            Assert.Equal(1f, door.DoorObject.position.y);
            Frames(40);
            Assert.InRange(Object.FindObjectOfType<PointPickupFX>().transform.localScale.x, 1.5f, 2f); // grown by under one ScaleSpeed
            player.transform.position = V(4, 0, 10);
            Frames(125);
            Assert.Equal("2/2", text.text);
            Assert.InRange(door.DoorObject.position.y, 5f, 5.1f);

            player.transform.position = V(0, 0, 30);
            Frames(90);
            Assert.InRange(gate.LeftGate.position.x - gate.RightGate.position.x, 6f, 6.2f);
            // Health 16 is the player's 10 plus 3 from each of the two points collected.
            Assert.Equal(16, player.Health.HealthAmount);
            // The lazer at z -40 has a MaxCastDistance of 15. At z 30 the player kept its health,
            // but at z -30, 10 units away, the damage takes health to 0 within 2 frames.
            player.transform.position = V(0, 0, -30);
            Frames(2);
            Assert.Equal(0, player.Health.HealthAmount);
        }

        /// <summary>
        /// Both targets sit at the camera's x and y (1, 2.8): one at z 12 with 2 armour and one at
        /// z 20 with 1. The player has a Handgun with 10 ammo. Three one-frame shots, 30 frames
        /// apart, must log the count, both destructions and WIN!!! in that order; lines starting
        /// with a bracket are left out of the check. The looping win sound starts only later,
        /// within 180 frames, by which time the cubes have left y 0.
        /// </summary>
        [Fact]
        public void J31_DestroyTargets_shot_down_win_and_KillThemAllQuest_moves_the_cubes()
        {
            AudioSource win = null;
            UpAndDownCubes cubes = null;
            Load(() =>
            {
                var state = Put<DestroyGameSession>().gameObject.AddComponent<PlayerSpawnStateManager>();
                state.AmmoCount = 10;
                state.StartWeapons = new[] { WeaponType.Handgun };
                foreach (float z in new[] { 12f, 20f })
                {
                    var target = Put<DestroyTarget>(V(1, 2.8f, z));
                    target.ArmorCount = z < 15f ? 2 : 1;
                    target.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 4f;
                    target.gameObject.AddComponent<KillThemAllTarget>();
                }
                win = Put<AudioSource>(default, Put<KillThemAllQuest>());
                win.loop = true;
                win.clip = new AudioClip();
                cubes = Put<UpAndDownCubes>(V(5, 0, 5));
            });

            for (int i = 0; i < 3; i++)
            {
                Input.SetButton("Shoot", true);
                Frames(1);
                Input.SetButton("Shoot", false);
                Frames(30);
            }
            Assert.Equal(new[] { "1/2", "Destroyed: DestroyTarget", "1/2", "Destroyed: DestroyTarget", "WIN!!!" }, Log.Where(l => !l.StartsWith("[")));
            Assert.False(win.isPlaying);
            Frames(180);
            Assert.True(win.isPlaying);
            Assert.NotEqual(0f, cubes.transform.position.y);
        }

        /// <summary>
        /// Level 0 holds one spawner at (0, 5, 20), and level 1 holds two, at (0, 5, 21) and (10,
        /// 5, 21). With MissionLevel 1 only the level-1 spawners produce enemies: spawners[0] stays
        /// empty, spawners[2] spawns at (10, 5, 21), and exactly two Enemy02 exist.
        /// </summary>
        [Fact]
        public void J32_BreakThrough01_rooms_spawn_the_mission_level_enemies()
        {
            var spawners = new List<EnemySpawner>();
            Load(() =>
            {
                Put<BreakThrough01GameSession>().MissionLevel = 1;
                var room = Put<BreakThrough01RoomEnemies>();
                room.Levels = new GameObject[2];
                for (int level = 0; level < 2; level++)
                {
                    room.Levels[level] = Put<Transform>(default, room).gameObject;
                    room.Levels[level].SetActive(false);
                    for (int i = 0; i <= level; i++)
                    {
                        spawners.Add(Put<BreakThrough01EnemySpawner>(V(10 * i, 5, 20 + level), room.Levels[level].transform));
                        spawners.Last().EnemyType = EnemyType.Enemy02;
                    }
                }
            });

            Assert.Null(spawners[0].SpawnedEnemy);
            Near(V(10, 5, 21), spawners[2].SpawnedEnemy);
            Assert.Equal(2, Object.FindObjectsOfType<Enemy02>().Length);
        }

        /// <summary>
        /// Two 20-unit trigger sections, centred at x 0 and 40, each have a SectionMember at x + 5
        /// and a renderer at x - 5. CalcSections runs after Wake and before the player exists.
        /// Shown(n) asserts that only section n's member is active and only its renderer is
        /// enabled.
        /// </summary>
        [Fact]
        public void J34_Sections_show_the_zone_holding_the_player_also_after_a_respawn()
        {
            var members = new List<SectionMember>();
            var renderers = new List<Renderer>();
            foreach (float x in new[] { 0f, 40f })
            {
                var box = Put<BoxCollider>(V(x, 0, 0));
                box.size = Vector3.one * 20f;
                box.isTrigger = true;
                box.gameObject.AddComponent<Section>();
                members.Add(Put<SectionMember>(V(x + 5, 0, 5)));
                renderers.Add(Put<MeshRenderer>(V(x - 5, 1, 5)));
            }
            Wake();
            SectionTools.CalcSections();
            void Shown(int on)
            {
                for (int i = 0; i < 2; i++)
                    Assert.Equal((i == on, i == on), (members[i].gameObject.activeSelf, renderers[i].enabled));
            }
            var player = Load(() => Put<MissionGameSession>());
            Shown(0);

            player.transform.position = V(40, 0, 0);
            // Section.Refresh is called by hand after the player is moved into the x 40 section.
            // After the death, the respawn at the origin shows section 0 again without any call.
            Section.Refresh();
            Shown(1);
            Hit(player.Health, HitSourceType.EnemyShoot, 99);
            Frames(240);
            Shown(0);
        }

        /// <summary>
        /// RoomCompose must load Room3 and create four PassLeft rooms, and every PassList point
        /// must have a PassLeft room with the same position and facing. SpawnRoom4 places its Room4
        /// at its own position, (50, 0, 0).
        /// </summary>
        [Fact]
        public void J35_RoomCompose_and_SpawnRoom_place_the_rooms_RoomLoader_hands_them()
        {
            Put<RoomCompose>();
            Put<SpawnRoom4>(V(50, 0, 0));
            Wake();
            Frames(3);

            Assert.Contains("RoomLoaded: Room3(Clone)", Log);
            var room = GameObject.Find("Room3(Clone)").GetComponent<Room>();
            var passes = Object.FindObjectsOfType<Room>().Where(r => r.name == "PassLeft(Clone)").ToArray();
            Assert.Equal(4, passes.Length);
            foreach (var at in room.PassList)
                Assert.Contains(passes, p => p.transform.position == at.position && p.transform.forward == at.forward);
            Assert.Equal(V(50, 0, 0), Object.FindObjectOfType<Room4>().transform.position);
        }

        /// <summary>
        /// The SignalSender has OnlyOnce set and a 1 second delay to the exit. After the first send
        /// the exit is still active 30 frames on and inactive 40 frames later. After the second
        /// send it is still active after both waits. The exit is set active again at the end of
        /// each round, so both rounds start from the same state.
        /// </summary>
        [Fact]
        public void J35_SignalSender_signals_after_the_delay_once_when_OnlyOnce()
        {
            var exit = Put<ExplodeExit_3>();
            var sender = Put<Room>();
            Wake();
            var signals = new SignalSender { OnlyOnce = true, Receivers = new[] { new ReceiverItem { Receiver = exit.gameObject, Delay = 1f } } };
            foreach (bool sent in new[] { true, false })
            {
                signals.SendSignals(sender);
                Frames(30);
                Assert.True(exit.gameObject.activeSelf);
                Frames(40);
                Assert.NotEqual(sent, exit.gameObject.activeSelf);
                exit.gameObject.SetActive(true);
            }
        }
    }
}
