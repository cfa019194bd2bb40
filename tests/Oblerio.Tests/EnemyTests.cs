/*
 * Scene tests of enemies, their spawners and the HUD, each building by hand the objects it needs.
 * Player() supplies a floor and a spawned local player. Shoot and Kill cast a ray from that player
 * and pass one damage point to every IHitHandler on the enemy collider it hits. PoolManager.Pool
 * is called with type names to get enemies. Assertions run after fixed numbers of Frames, so
 * behaviour is checked at set points: spawner reuse, per-type attacks, the missile station, the
 * kill combo with its time slowdown, HUD rows, mission times and the gallery wave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Oblerio.Tests
{
    public class EnemyTests : Scene
    {
        // A floor and a player for the enemies: PlayerBodySpawn clones its Prefab, here a plain body tagged
        // Player with health (the camera spawner is there only for LocalPlayer's Awake to find).
        static LocalPlayer Player()
        {
            // The box is 1 high and centred at y = -0.5, so its top face lies at y = 0.
            var floor = new GameObject("Floor");
            floor.transform.position = Vector3.down * 0.5f;
            floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
            var cam = new GameObject("CameraSpawn");
            // CameraSpawn is added while its object is inactive, so enabled = false takes effect
            // before the object first wakes; on SetActive(true) Awake runs but OnEnable does not.
            cam.SetActive(false);
            cam.AddComponent<CameraSpawn>().enabled = false;
            cam.SetActive(true);
            var body = new GameObject("LocalPlayer");
            // The body is a template, kept inactive so none of its components wake until the
            // spawned clone is activated below.
            body.SetActive(false);
            body.tag = "Player";
            body.AddComponent<NetworkObject>();
            body.AddComponent<Rigidbody>().isKinematic = true;
            body.AddComponent<CapsuleCollider>();
            // An empty renderer array gives the hit marker nothing to flash.
            body.AddComponent<PlayerHitMarker>().HitRenderers = new Renderer[0];
            body.AddComponent<PlayerHealth>();
            // Enemies aim at the body's own transform.
            body.AddComponent<LocalPlayer>().EnemyTarget = body.transform;
            // The static Prefab is set only for the Spawn call below and cleared right after, so
            // it does not keep pointing at this test's template.
            PlayerBodySpawn.Prefab = body;
            var spawn = new GameObject("PlayerBodySpawn");
            spawn.transform.position = Vector3.up;
            spawn.AddComponent<PlayerBodySpawn>();
            var player = PlayerBodySpawn.Spawn();
            PlayerBodySpawn.Prefab = null;
            // The clone comes from an inactive template, so it is activated here.
            player.gameObject.SetActive(true);
            return player;
        }

        // The player's shot as a weapon makes it: a ray to the enemy, one point of damage to the hit handlers.
        static bool Shoot(Component from, Enemy enemy)
        {
            Vector3 dir = enemy.transform.position - from.transform.position;
            // First throws if no hit lands on the enemy or one of its children. RaycastAll results
            // are unordered, so this takes whichever matching hit comes first in the array.
            var hit = Physics.RaycastAll(from.transform.position, dir).First(h => h.collider.transform.IsChildOf(enemy.transform));
            // The non-short-circuit | makes every handler's ApplyHit run even after one has
            // returned true. The result is true when any handler returned true.
            return hit.collider.GetComponents<IHitHandler>().Aggregate(false, (dead, h) => h.ApplyHit(1, HitSourceType.PlayerShoot, from.transform.position, dir, hit.point, 1) | dead);
        }

        /// <summary>
        /// Shoots once per frame while the enemy is active, capped at 50, and returns the shots
        /// fired. For a 10-health enemy the 10th shot kills it. The loop then counts shots = 10,
        /// runs one frame for the deactivation to take effect, sees IsActive false and returns 10.
        /// </summary>
        static int Kill(Component from, Enemy enemy)
        {
            int shots = 0;
            for (; enemy.IsActive && shots < 50; shots++, Frames(1))
                Shoot(from, enemy);
            return shots;
        }

        /// <summary>
        /// A bare transform used as a spawn or respawn point.
        /// </summary>
        static Transform Point(float x, float y, float z)
        {
            var t = new GameObject("Point").transform;
            t.position = new Vector3(x, y, z);
            return t;
        }

        /// <summary>
        /// worldPositionStays is false, so the child sits at its parent's origin.
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void J21_EnemySpawner_pools_each_enemy_type_which_fights_and_dies_after_one_shot_a_health_point()
        {
            Add<PoolManager>();
            var player = Player();
            var deaths = new List<object>();
            // The delegate is kept in a variable so that the same instance can be passed to
            // UnSubscribe later.
            Action<object> on_death = deaths.Add;
            EventBus.Subscribe("enemy.death", on_death);
            var hurt = new List<EnemyType>();
            foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
            {
                // One player serves all types, so health is refilled for each type's damage to be
                // measured from full.
                player.Health.Restore();
                var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
                spawner.transform.position = new Vector3(0f, 3f, 8f);
                spawner.EnemyType = type;
                Enemy destroyed = null;
                // Records the enemy that the spawner reports as destroyed, for the Assert.Same
                // below.
                spawner.OnEnemyDestroyed += (s, e) => destroyed = e;
                spawner.Activate();
                var enemy = spawner.SpawnedEnemy;
                Assert.Equal(type, enemy.EnemyType);
                // 300 frames give the enemy time to attack; any health below the full 10 marks the
                // type as one that hurt the player.
                Frames(300);
                if (player.Health.HealthAmount < 10)
                    hurt.Add(type);

                // Each shot deals 1, so the shot count must equal BaseHealth exactly.
                Assert.Equal((int)enemy.BaseHealth, Kill(player, enemy));
                Assert.Same(enemy, destroyed);
                Assert.Same(enemy, deaths.Last());
                Assert.True(spawner.IsKilled);
            }
            EventBus.UnSubscribe("enemy.death", on_death);
            // Each loop pass expects one enemy.death event, so ten events means ten EnemyType
            // values.
            Assert.Equal(10, deaths.Count);
            // xUnit's Subset takes the superset first: Enemy02, Enemy10 and Enemy12 must all have
            // hurt the player, and other types may have too.
            Assert.Subset(hurt.ToHashSet(), new HashSet<EnemyType> { EnemyType.Enemy02, EnemyType.Enemy10, EnemyType.Enemy12 });
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void J21_Enemy02_is_shielded_until_near_and_a_killed_spawner_spawns_no_more()
        {
            Add<PoolManager>();
            var player = Player();
            var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
            // The spawner is 40 units from the player, far outside Enemy02's near range.
            spawner.transform.position = new Vector3(0f, 2f, 40f);
            spawner.EnemyType = EnemyType.Enemy02;
            spawner.Activate();
            var enemy = spawner.SpawnedEnemy;
            Frames(2);
            // A shielded hit returns false and leaves the enemy's health at 10.
            Assert.False(Shoot(player, enemy));
            Assert.Equal(10f, enemy.Health);

            // Deactivating the spawner takes its enemy out of play; activating it again brings
            // back the same instance, not a new one.
            spawner.Deactivate();
            Assert.False(enemy.IsActive);
            spawner.Activate();
            Assert.Same(enemy, spawner.SpawnedEnemy);
            // 600 frames let the enemy close in and drop its shield before the ten kill shots.
            Frames(600);
            Assert.Equal(10, Kill(player, enemy));
            Assert.True(spawner.IsKilled);
            // Once the spawner is killed, Activate spawns nothing.
            spawner.Activate();
            Assert.Null(spawner.SpawnedEnemy);

            // Pooling Enemy02 by name hands back the killed instance, and it must be shootable to
            // death again from full health.
            var again = (Enemy)PoolManager.Pool("Enemy02", new Vector3(0f, 2f, 6f), Quaternion.identity);
            Assert.Same(enemy, again);
            Frames(2);
            Assert.Equal(10, Kill(player, again));
        }

        [Fact]
        public void J21_Enemy02_closed_beyond_its_activation_distance_does_not_burn_the_player_in_laser_range()
        {
            Add<PoolManager>();
            var player = Player();
            var enemy = (Enemy02)PoolManager.Pool("Enemy02", new Vector3(0f, 1f, 8f), Quaternion.identity);
            // The enemy sits 8 away with zero speed, so it never comes within 5 and must stay
            // closed; the player keeps all 10 health.
            enemy.ActivationDistance = 5f;
            enemy.MoveSpeed = 0f;
            Frames(300);
            Assert.Equal(10, player.Health.HealthAmount);
        }

        [Fact]
        public void J21_Enemy15_and_Jumper01_wait_without_throwing_while_no_player_has_spawned()
        {
            Add<PoolManager>();
            var spawn = new GameObject("PlayerBodySpawn");
            // AutoSpawn is turned off before the spawner wakes, so no player ever exists for these
            // enemies to look up.
            spawn.SetActive(false);
            spawn.AddComponent<PlayerBodySpawn>().AutoSpawn = false;
            spawn.SetActive(true);
            PoolManager.Pool("Enemy15", new Vector3(-3f, 3f, 8f), Quaternion.identity);
            PoolManager.Pool("Jumper01", new Vector3(3f, 3f, 8f), Quaternion.identity);
            Frames(300);
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void J21_Jumper01_burst_is_an_enemy_shot_that_breaks_no_point_box_in_its_way()
        {
            Add<PoolManager>();
            Player();
            var wall = new GameObject("PointBox");
            // The box sits at z = 4, between the Jumper at z = 8 and the player near the origin.
            // At 20 by 20 it blocks every straight line of fire.
            wall.transform.position = new Vector3(0f, 1f, 4f);
            wall.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
            wall.AddComponent<MeshRenderer>();
            wall.AddComponent<PointBox>();
            PoolManager.Pool("Jumper01", new Vector3(0f, 1f, 8f), Quaternion.identity);
            Frames(300);
            // The point box's collider is still enabled, so the burst did not break it.
            Assert.True(wall.GetComponent<Collider>().enabled);
        }

        [Fact]
        public void J21_Enemy03_strafes_right_towards_a_far_wall()
        {
            Add<PoolManager>();
            Player();
            var wall = new GameObject("Wall");
            wall.transform.position = new Vector3(-40f, 0f, 8f);
            wall.AddComponent<BoxCollider>().size = new Vector3(1f, 20f, 20f);
            // Facing back (-z), the enemy's right is -x, so it must have moved toward the wall at
            // x = -40.
            var enemy = PoolManager.Pool("Enemy03", new Vector3(0f, 1f, 8f), Quaternion.LookRotation(Vector3.back));
            Frames(60);
            Assert.True(enemy.transform.position.x < -1f);
        }

        // An inactive missile station 30 ahead whose head holds the given number of pipes; the test adds its launch points.
        static MissileStation01 Station(int pipes)
        {
            var go = new GameObject("MissileStation01");
            // The object stays inactive until the test has filled in launch points and activated
            // it.
            go.SetActive(false);
            go.transform.position = new Vector3(0f, 0f, 30f);
            var station = go.AddComponent<MissileStation01>();
            station.Head = Child<Rigidbody>(go, "Head").transform;
            station.Pipes = Enumerable.Range(0, pipes).Select(i => Child<MissileStation01Pipe>(station.Head.gameObject, "Pipe" + i)).ToArray();
            station.ShootInterval = station.ShootSpeed = station.ReloadSpeed = 1f;
            return station;
        }

        [Fact]
        public void J21_MissileStation01_launches_a_Missile01_that_flies_at_the_player_and_explodes_on_contact()
        {
            Add<PoolManager>();
            var player = Player();
            var station = Station(1);
            // The single launch point is 3 units above the pipe and points straight up, so the
            // missile must turn toward the player after launch.
            station.LaunchPoints = new[] { Child<Transform>(station.Pipes[0].gameObject, "Launch") };
            station.LaunchPoints[0].localPosition = Vector3.up * 3f;
            station.LaunchPoints[0].rotation = Quaternion.LookRotation(Vector3.up);
            station.gameObject.SetActive(true);
            station.Activate();
            Frames(120);
            // The expected name has no "(Clone)" suffix.
            var missile = UnityEngine.Object.FindObjectOfType<Missile>();
            Assert.Equal("Missile01", missile.name);
            Vector3 last = missile.transform.position;
            // Runs up to 600 frames while the missile exists. Unity's bool conversion turns false
            // once the object is destroyed, and last keeps its final position.
            for (int i = 0; i < 600 && missile; i++, Frames(1))
                last = missile.transform.position;
            Assert.False(missile);
            // The missile must be destroyed within 1.5 units of the player's EnemyTarget.
            Assert.InRange(Vector3.Distance(last, player.EnemyTarget.position), 0f, 1.5f);
        }

        [Fact]
        public void J21_MissileStation01_launches_from_no_destroyed_pipe_and_dies_with_its_last_pipe_each_time_it_is_reused()
        {
            Add<PoolManager>();
            Player();
            var station = Station(4);
            // Each pipe is its own launch point.
            station.LaunchPoints = station.Pipes.Select(p => p.transform).ToArray();
            foreach (var pipe in station.Pipes)
                pipe.gameObject.AddComponent<EnemyHitMarker>().HitRenderers = new Renderer[0];
            station.gameObject.SetActive(true);
            station.Activate();
            // The test expects no missile within 120 frames after this hit on Pipes[0].
            station.Pipes[0].ApplyHit(0, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.zero, 5);
            Frames(120);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Missile>());

            // Activate runs after each round, so the second round checks that a reused station
            // restores its pipes and dies again once every pipe is hit.
            for (int round = 0; round < 2; round++, station.Activate())
            {
                foreach (var pipe in station.Pipes)
                    pipe.ApplyHit(0, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.zero, 5);
                Assert.False(station.IsActive);
            }
        }

        [Fact]
        public void J22_KillComboCounter_shows_quick_kills_and_slows_time_from_the_third()
        {
            Add<PoolManager>();
            var player = Player();
            var go = new GameObject("KillComboCounter");
            // The object stays inactive until Canvas, Text and Colors are set.
            go.SetActive(false);
            var combo = go.AddComponent<KillComboCounter>();
            combo.Canvas = Child<Canvas>(go, "Canvas");
            combo.Text = Child<Text>(go, "Text");
            combo.Colors = new[] { Color.white, Color.green, Color.red, Color.black, Color.black };
            go.SetActive(true);
            // Four Flyer01 enemies at x = -4, -1, 2 and 5.
            var enemies = Enumerable.Range(0, 4).Select(i => (Enemy)PoolManager.Pool("Flyer01", new Vector3(i * 3f - 4f, 3f, 8f), Quaternion.identity)).ToList();
            // The fourth kill must not count toward the combo.
            enemies[3].UseInCombo = false;
            Frames(1);

            Kill(player, enemies[0]);
            Kill(player, enemies[1]);
            // Two quick kills show x2 and leave time unscaled.
            Assert.Equal("COMBO x2", combo.Text.text);
            Assert.Equal(1f, Time.timeScale);
            Kill(player, enemies[2]);
            Kill(player, enemies[3]);
            // The excluded fourth kill leaves the count at 3. Count 3 is shown in Colors[1],
            // green.
            Assert.Equal("COMBO x3", combo.Text.text);
            Assert.Equal(Color.green, combo.Text.color);
            // From the third kill, game time runs at 1/3. The physics step scales with it: 0.02 /
            // 3 ≈ 0.0067.
            Assert.Equal(1f / 3f, GameTime.Scale, 3);
            Assert.Equal(0.02f / 3f, Time.fixedDeltaTime, 4);

            // After 400 frames the scale, the physics step and the text are all back to normal.
            Frames(400);
            Assert.Equal(1f, GameTime.Scale);
            Assert.Equal(0.02f, Time.fixedDeltaTime);
            Assert.Equal("", combo.Text.text);
        }

        [Fact]
        public void J23_Hud_shows_health_fps_application_log_and_hud_log_rows()
        {
            Add<PoolManager>();
            var player = Player();
            // The health text is a child of the player.
            var health = Child<HealthCountText>(player.gameObject, "HealthCountText");
            health.Text = Child<Text>(health.gameObject, "Text");
            health.Image = Child<Image>(health.gameObject, "Image");
            var fps = new GameObject("FpsCounter");
            fps.SetActive(false);
            fps.AddComponent<FpsCounter>().Text = Child<Text>(fps, "Text");
            fps.SetActive(true);
            var app_log = Add<ApplicationLog>();
            app_log.LogText = Child<Text>(app_log.gameObject, "Text");
            var row = new GameObject("HudLogRow");
            row.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 40f);
            var hud_row = row.AddComponent<HudLogRow>();
            hud_row.Text = Child<Text>(row, "Text");
            var hud = new GameObject("HudLogCanvas");
            hud.SetActive(false);
            hud.AddComponent<HudLogCanvas>().HudLogRowPrefab = hud_row;
            hud.SetActive(true);
            Frames(1);
            // The player starts with 10 health.
            Assert.Equal("10", health.Text.text);

            // Enemy10 is one of the types that must hurt the player in the first test.
            PoolManager.Pool("Enemy10", new Vector3(0f, 1f, 6f), Quaternion.identity);
            Frames(60);
            Assert.Equal("60 FPS", fps.GetComponentInChildren<Text>().text);
            Frames(240);
            // The enemy has hurt but not killed the player, and the text follows the current
            // value.
            Assert.InRange(player.Health.HealthAmount, 1, 9);
            Assert.Equal(player.Health.HealthAmount.ToString(), health.Text.text);
            Assert.Equal(140f, health.Image.rectTransform.sizeDelta.x);

            Debug.LogWarning("low ammo");
            // The application log puts the level, then the message, each on its own line.
            Assert.StartsWith("Warning\nlow ammo\n", app_log.LogText.text);
            // Clears the log callback.
            Application.RegisterLogCallback(null);

            // Five rows are written, each with 2 as its second argument.
            for (int i = 1; i <= 5; i++)
                HudLogCanvas.Write("AMMO: +" + i, 2f);
            Frames(2);
            var rows = hud.GetComponentsInChildren<HudLogRow>().OrderByDescending(r => r.transform.localPosition.y).ToList();
            // Four rows remain, with the newest at the top.
            Assert.Equal(new[] { "AMMO: +5", "AMMO: +4", "AMMO: +3", "AMMO: +2" }, rows.Select(r => r.Text.text));
            // Each row sits 40 below the one above, matching the row height of 40.
            Assert.Equal(new[] { 0f, -40f, -80f, -120f }, rows.Select(r => r.transform.localPosition.y));
            Assert.Equal(0.7f, rows[1].Image.color.a, 3);
            // After 120 more frames, no rows remain.
            Frames(120);
            Assert.Empty(hud.GetComponentsInChildren<HudLogRow>());
        }

        [Fact]
        public void J23_MissionTimer_text_counts_minutes_and_keeps_the_best_level_time()
        {
            var timer = Add<MissionTimer>();
            MissionTimer.ClearLevelTimes();
            // Each of the 125 steps is given 1, and 125 reads as 2 minutes 5 seconds: "2:05".
            Engine.Frames(125, 1f);
            timer.Stop();
            // Frames after Stop must not change the shown time.
            Engine.Frames(10, 1f);
            Assert.Equal("2:05", timer.MissionTimeStr);

            // Of 200, 125 and 300, the stored best is 125, the lowest, which reads "2:05".
            foreach (float time in new[] { 200f, timer.MissionTime, 300f })
                MissionTimer.SetLevelTime("Gallery", time);
            Assert.Equal("2:05", MissionTimer.GetLevelTimeString("Gallery", "NEW"));
            // A level with no stored time gets the given fallback.
            Assert.Equal("NEW", MissionTimer.GetLevelTimeString("Gallery2", "NEW"));
            Assert.Contains("\"Gallery\"", PlayerPrefs.GetString("game.level.time"));
            // Stored times are cleared at the end so they do not carry into other tests.
            MissionTimer.ClearLevelTimes();
        }

        [Fact]
        public void J33_EnemyGallery_runs_a_wave_of_the_chosen_type_and_count_and_reopens_after_the_last_kill()
        {
            Add<PoolManager>();
            var session = new GameObject("EnemyGalleryGameSession");
            session.SetActive(false);
            // Two player spawn points, at x = 0 and x = 5.
            session.AddComponent<EnemyGalleryPlayerSpawnPositionManager>().Points = new[] { Point(0f, 1f, -5f), Point(5f, 1f, -5f) };
            session.AddComponent<EnemyGalleryGameSession>();
            session.SetActive(true);
            var player = Player();
            var gallery = new GameObject("EnemyGallery");
            gallery.SetActive(false);
            var canvas = gallery.AddComponent<Canvas>();
            var spawner = gallery.AddComponent<EnemyGallerySpawner>();
            spawner.ActiveColor = Color.green;
            spawner.InactiveColor = Color.black;
            spawner.SpawnPoints = new[] { Point(-3f, 3f, 8f), Point(3f, 3f, 8f) };
            // Builds a gallery button as a child with an Image and applies set to configure it.
            EnemyGalleryButton Button<T>(Action<T> set) where T : EnemyGalleryButton
            {
                var b = Child<T>(gallery, typeof(T).Name);
                b.gameObject.AddComponent<Image>();
                set(b);
                return b;
            }
            // The defaults are type Enemy10 and count 1.
            var enemy10 = Button<EnemyGalleryTypeButton>(b => { b.EnemyType = EnemyType.Enemy10; b.IsDefault = true; });
            var flyer = Button<EnemyGalleryTypeButton>(b => b.EnemyType = EnemyType.Flyer01);
            Button<EnemyGalleryCountButton>(b => { b.Count = 1; b.IsDefault = true; });
            var three = Button<EnemyGalleryCountButton>(b => b.Count = 3);
            var start = Button<EnemyGalleryStartButton>(b => { });
            gallery.SetActive(true);
            Frames(1);
            Assert.Equal(EnemyType.Enemy10, spawner.EnemyType);
            Assert.Equal(1, spawner.Count);

            // Shooting Flyer01, then 3, then start begins a wave of three flyers.
            foreach (IHitHandler button in new[] { flyer, three, start })
                button.ApplyHit(1, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.zero, 1);
            // The chosen type button turns ActiveColor and the others InactiveColor.
            Assert.Equal(Color.green, flyer.Background.color);
            Assert.Equal(Color.black, enemy10.Background.color);
            Frames(120);
            Assert.False(canvas.enabled);
            ((IHitHandler)enemy10).ApplyHit(1, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.zero, 1);
            Assert.Equal(EnemyType.Flyer01, spawner.EnemyType);

            var wave = UnityEngine.Object.FindObjectsOfType<Enemy>();
            Assert.Equal(3, wave.Length);
            Assert.All(wave, e => Assert.Equal(EnemyType.Flyer01, e.EnemyType));
            foreach (var e in wave.Take(2))
                Kill(player, e);
            Frames(90);
            // With one enemy of the wave left, the spawner is still disabled.
            Assert.False(spawner.IsEnabled);
            Kill(player, wave[2]);
            Frames(70);
            // After the last kill, the canvas and the spawner reopen.
            Assert.True(canvas.enabled);
            Assert.True(spawner.IsEnabled);

            var spawns = session.GetComponent<GameSession>().SpawnManager;
            // Respawns cycle through the points in order and wrap: x = 0, 5, then 0 again.
            Assert.Equal(new[] { 0f, 5f, 0f }, new[] { 0, 1, 2 }.Select(i => { spawns.Respawn(player.transform); return player.transform.position.x; }));
        }
    }
}
