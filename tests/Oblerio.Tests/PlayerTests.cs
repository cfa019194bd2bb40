/*
 * Builds single-player scenes in code and checks movement, weapons, death and respawn, and
 * pickups. Each test first puts components on inactive root objects. Load then adds the pool,
 * input, camera, a floor, a spawn point, the chosen GameSession and the player spawn, wakes every
 * listed root and returns the LocalPlayer found five frames later. Because only Load wakes the
 * list, anything the test needs must be put before Load is called. Tests then set input axes and
 * buttons, step frames and assert on positions, health, ammo, scene changes and the log.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Oblerio.Tests
{
    public class PlayerTests : Scene
    {
        /// <summary>
        /// Root objects put so far. Load activates every entry but never clears the list, so an
        /// object put after Load would stay inactive.
        /// </summary>
        readonly List<GameObject> scene = new List<GameObject>();

        /// <summary>
        /// Clears the static PlayerBodySpawn.Prefab and zeroes MoveVertical so that values set by
        /// one test cannot reach the next.
        /// </summary>
        public PlayerTests()
        {
            PlayerBodySpawn.Prefab = null;
            Input.SetAxis("MoveVertical", 0f);
        }

        // A root object of the scene being built; Load wakes them all, as a loaded scene does.
        T Put<T>(float x = 0f, float y = 0f, float z = 0f) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            // The object stays inactive until Load, so every component on it is configured before
            // any of them wakes.
            go.SetActive(false);
            go.transform.position = new Vector3(x, y, z);
            scene.Add(go);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A cube collider with edge size, centred on the point. Load's floor, Box(0, -50, 0, 100),
        /// therefore has its top face at y 0, where the player is expected to stand.
        /// </summary>
        BoxCollider Box(float x, float y, float z, float size)
        {
            var box = Put<BoxCollider>(x, y, z);
            box.size = new Vector3(size, size, size);
            return box;
        }

        /// <summary>
        /// Spawners sit at y 0.5 along the z axis the player walks. Each gets an AutoSpawnPickup
        /// that brings its pickup back on a 2 second interval.
        /// </summary>
        T Spawner<T>(float z) where T : PickupSpawner
        {
            var spawner = Put<T>(0f, 0.5f, z);
            spawner.gameObject.AddComponent<AutoSpawnPickup>().Interval = 2f;
            return spawner;
        }

        // Pool, input, camera, a floor, the session given and the player's spawn.
        LocalPlayer Load<T>(System.Action<T> setup = null, float spawn_y = 0f) where T : GameSession
        {
            Put<PoolManager>();
            Put<TpsStandalonePlayerInput>();
            Put<CameraSpawn>(1f, 2.8f, -4f);
            Box(0f, -50f, 0f, 100f);
            // The spawn point is not in the scene list, so it is active at once and is never
            // handed to Engine.Activate. spawn_y lifts it, for example onto the moving platform.
            var spawn = new GameObject("SpawnPoint");
            spawn.tag = "SpawnPoint";
            spawn.transform.position = Vector3.up * spawn_y;
            var session = Put<T>();
            // setup runs before PlayerBodySpawn is put, so session values such as LifeCount or a
            // PlayerSpawnStateManager are already set when the player is spawned.
            setup?.Invoke(session);
            Put<PlayerBodySpawn>();
            scene.ForEach(go => go.active_self = true);
            scene.ForEach(Engine.Activate);
            Frames(5);
            // FindObjectOfType returns null if the spawn produced no LocalPlayer.
            return Object.FindObjectOfType<LocalPlayer>();
        }

        /// <summary>
        /// The button is held for the given number of frames and released afterwards, so
        /// Press("Shoot") holds it for exactly one frame.
        /// </summary>
        static void Press(string button, int frames = 1)
        {
            Input.SetButton(button, true);
            Frames(frames);
            Input.SetButton(button, false);
        }

        /// <summary>
        /// Walking forward for 30 frames must cover 5 to 6.5 units, and 30 more frames with Run
        /// held must cover 1.5 to 1.7 times that. A 20-frame jump must rise above 3 and land back
        /// at y 0 within 60 frames. A dodge must then leave the body 6 to 7 units beyond the z read
        /// before the jump.
        /// </summary>
        [Fact]
        public void J17_LocalPlayerMove_walks_runs_jumps_lands_and_dodges()
        {
            var player = Load<PowerupGameSession>();
            var body = player.transform;
            Assert.True(player.Move.IsGrounded);
            Assert.Equal(0f, body.position.y, 1);

            Input.SetAxis("MoveVertical", 1f);
            Frames(30);
            float walked = body.position.z;
            Input.SetButton("Run", true);
            Frames(30);
            Input.SetButton("Run", false);
            Input.SetAxis("MoveVertical", 0f);
            Assert.InRange(walked, 5f, 6.5f);
            Assert.InRange(body.position.z - walked, 1.5f * walked, 1.7f * walked);

            Frames(10);
            float z = body.position.z;
            Press("Jump", 20);
            Assert.False(player.Move.IsGrounded);
            Assert.True(body.position.y > 3f);
            Frames(60);
            Assert.True(player.Move.IsGrounded);
            Assert.Equal(0f, body.position.y, 1);

            Press("Dodge");
            Frames(20);
            Assert.InRange(body.position.z - z, 6f, 7f);
            Assert.Empty(Log);
        }

        /// <summary>
        /// The 4 by 1 by 4 box is centred at y 5, so its top is at 5.5, the spawn height: the
        /// player starts on the platform. After 120 frames at MoveSpeed 2 from (0, 5, 0) toward
        /// (10, 5, 0), the platform must be at x 4 to 4.5 and the player still grounded, within 0.3
        /// of it in x and at y 5.5.
        /// </summary>
        [Fact]
        public void J17_MovingPlatform_carries_the_player_standing_on_it()
        {
            var platform = Put<MovingPlatform>();
            platform.gameObject.tag = "MovingPlatform";
            platform.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            platform.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
            platform.MoveSpeed = 2f;
            platform.StartPoint = new Vector3(0f, 5f, 0f);
            platform.EndPoint = new Vector3(10f, 5f, 0f);
            var player = Load<PowerupGameSession>(null, 5.5f);

            Frames(120);
            Assert.True(player.Move.IsGrounded);
            Assert.InRange(platform.transform.position.x, 4f, 4.5f);
            Assert.InRange(player.transform.position.x - platform.transform.position.x, -0.3f, 0.3f);
            Assert.Equal(5.5f, player.transform.position.y, 1);
        }

        /// <summary>
        /// A Rigidbody dropped from y 10 must be between y 4 and 6 after 60 frames, which shows the
        /// mover does not cancel gravity.
        /// </summary>
        [Fact]
        public void J17_MoveTopDownPlayer_keeps_falling_under_gravity()
        {
            var mover = Add<MoveTopDownPlayer>();
            mover.gameObject.AddComponent<Rigidbody>();
            mover.transform.position = Vector3.up * 10f;
            mover.CameraDirection = mover.transform;
            Frames(60);
            Assert.InRange(mover.transform.position.y, 4f, 6f);
        }

        /// <summary>
        /// Holding Horizontal at 1 for 60 frames must turn the forward vector toward +x while the
        /// up vector stays vertical.
        /// </summary>
        [Fact]
        public void J17_Player03_turns_towards_its_move_direction()
        {
            var player = Add<Player03>();
            player.gameObject.AddComponent<Animator>();
            Input.SetAxis("Horizontal", 1f);
            Frames(60);
            Input.SetAxis("Horizontal", 0f);
            Assert.True(player.transform.forward.x > 0.5f);
            Assert.Equal(1f, player.transform.up.y, 2);
        }

        [Fact]
        public void J18_WeaponManagerLocal_shoots_each_weapon_switches_counts_ammo_and_restores_it()
        {
            // The crate is centred at (1, 2.8, 12), which shares the camera spawn's x and y, so
            // shots fired straight ahead reach it. It is heavy and has no gravity, and is only
            // used to show that hits push it along +z.
            var crate = Box(1f, 2.8f, 12f, 4f).gameObject;
            var rb = crate.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.mass = 1000f;
            crate.AddComponent<PhysicsBox>();
            Put<AmmoRestore>().MinAmmo = 3;
            var player = Load<PowerupGameSession>(s =>
            {
                var state = s.gameObject.AddComponent<PlayerSpawnStateManager>();
                state.AmmoCount = 100;
                state.StartWeapons = new[] { WeaponType.Handgun, WeaponType.AssaultRifle, WeaponType.Shootgun, WeaponType.HeavyRifle };
            });
            var weapons = player.Shoot;
            var text = player.GetComponentInChildren<AmmoCountText>().Text;
            Assert.Equal("100", text.text);

            // The expected counts give each weapon's cost starting from 100: Handgun 1,
            // AssaultRifle 1, Shootgun 5 and HeavyRifle 10, ending at 83. Four Weapon presses
            // cycle through the four slots back to the Handgun.
            foreach (int left in new[] { 99, 98, 93, 83 })
            {
                Press("Shoot");
                Assert.Equal(left, weapons.AmmoCount);
                Press("Weapon");
                Frames(60);
            }
            Assert.Equal(WeaponType.Handgun, weapons.CurrentSlot.Weapon.WeaponType);
            Assert.Equal("83", text.text);
            Assert.True(rb.velocity.z > 0f);
            Assert.True(player.Camera.Aim.gameObject.activeSelf);

            // With no ammo the aim is hidden on the next frame. Within 240 frames AmmoRestore
            // brings the count up to its MinAmmo of 3.
            weapons.SetAmmo(0);
            Frames(1);
            Assert.False(player.Camera.Aim.gameObject.activeSelf);
            Frames(240);
            Assert.Equal(3, weapons.AmmoCount);
            Assert.Empty(Log);
        }

        [Fact]
        public void J19_Player_dies_respawns_at_the_spawn_point_and_the_last_life_ends_in_GameOver()
        {
            Box(0.3f, 1.4f, 3f, 0.5f);
            var player = Load<MissionGameSession>(s =>
            {
                s.LifeCount = 2;
                s.gameObject.AddComponent<PlayerSpawnStateManager>().AmmoCount = 50;
            });
            var health = player.Health;
            var shield = player.GetComponent<PlayerShield>();
            // A hit of 3 delivered through the shield model's HitHandlerProxy while Shield is held
            // must leave health at 10.
            Input.SetButton("Shield", true);
            Frames(1);
            Assert.True(shield.IsActive);
            shield.Model.GetComponent<HitHandlerProxy>().ApplyHit(0, HitSourceType.EnemyShoot, Vector3.zero, Vector3.forward, Vector3.up, 3);
            Input.SetButton("Shield", false);
            Frames(1);
            Assert.False(shield.IsActive);
            Assert.Equal(10, health.HealthAmount);
            Assert.NotNull(GameObject.Find("LazerSight"));

            // The player is moved off the spawn point first so that the later respawn at the
            // origin can be told apart.
            player.transform.position = new Vector3(5f, 0f, 5f);
            // Starting from 10, a hit of 6 returns false and leaves 4 on the health text. A second
            // hit of 6 returns true, as the killing hit.
            Assert.False(health.ApplyHit(0, HitSourceType.EnemyShoot, Vector3.zero, Vector3.forward, Vector3.up, 6));
            Assert.Equal("4", player.GetComponentInChildren<HealthCountText>().Text.text);
            Assert.True(health.ApplyHit(0, HitSourceType.EnemyShoot, Vector3.zero, Vector3.forward, Vector3.up, 6));
            Frames(1);
            Assert.False(player.BodyModel.gameObject.activeSelf || player.BodyCollider.enabled || player.Move.enabled);
            Assert.Null(GameObject.Find("LazerSight"));
            Assert.NotNull(GameObject.Find("Explosion-01"));

            // 220 frames after the death the player must be back at the spawn point with its full
            // health of 10.
            Frames(220);
            Assert.True(player.BodyModel.gameObject.activeSelf && player.BodyCollider.enabled && player.Move.enabled);
            Assert.Equal(10, health.HealthAmount);
            Assert.True(Vector3.Distance(player.transform.position, Vector3.zero) < 0.1f);

            // With LifeCount 2, this second death ends the game: GameOver is loaded, and that load
            // must be the only log line.
            health.ApplyHit(0, HitSourceType.Explosion, Vector3.zero, Vector3.up, Vector3.up, 20);
            Frames(200);
            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { "Load scene GameOver" }, Log);
        }

        /// <summary>
        /// Walking forward for 70 frames passes the spawners at z 3, 5, 7 and 9 and the checkpoint
        /// at z 11. That gives ammo 10 + 30 = 40, health 10 + 5 = 15, lives 1 + 1 = 2 and the
        /// Handgun. The weapon spawner stays empty until its 2 second interval brings the pickup
        /// back.
        /// </summary>
        [Fact]
        public void J20_PlayerPickuper_collects_pickups_and_a_checkpoint_and_drops_its_ammo_on_death()
        {
            Spawner<AmmoPickupSpawner>(3f).AmmoCount = 30;
            Spawner<HealthPickupSpawner>(5f).Count = 5;
            Spawner<LifePickupSpawner>(7f).Count = 1;
            var weapon = Spawner<WeaponPickupSpawner>(9f);
            weapon.WeaponType = WeaponType.Handgun;
            var checkpoint = Put<CheckpointPickup>(0f, 1f, 11f);
            checkpoint.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            Put<DropAmmo>();
            var player = Load<MissionGameSession>(s =>
            {
                s.LifeCount = 1;
                s.gameObject.AddComponent<PlayerSpawnStateManager>().AmmoCount = 10;
            });
            var session = Object.FindObjectOfType<MissionGameSession>();

            Input.SetAxis("MoveVertical", 1f);
            Frames(70);
            Input.SetAxis("MoveVertical", 0f);
            Assert.Equal(40, player.Shoot.AmmoCount);
            Assert.Equal(15, player.Health.HealthAmount);
            Assert.Equal(2, session.LifeCount);
            Assert.Equal(WeaponType.Handgun, player.Shoot.CurrentSlot.Weapon.WeaponType);
            Assert.False(checkpoint.gameObject.activeSelf);
            Assert.Null(weapon.SpawnedObject);
            Frames(120);
            Assert.True(weapon.SpawnedObject.IsActive);

            // On death, DropAmmo leaves a pickup holding 35 to 39 ammo, with the same count on the
            // DropAmmoCanvas text. The respawn happens at the checkpoint, uses up a life and
            // restores the spawn state's 10 ammo.
            player.Health.ApplyHit(0, HitSourceType.Explosion, Vector3.zero, Vector3.up, Vector3.up, 20);
            Frames(60);
            var drop = GameObject.Find("AmmoPickup3").GetComponent<AmmoPickup>();
            Assert.InRange(drop.AmmoCount, 35, 39);
            Assert.Equal(drop.AmmoCount.ToString(), GameObject.Find("DropAmmoCanvas").GetComponentInChildren<UnityEngine.UI.Text>().text);
            Frames(180);
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, 11f), player.transform.position) < 0.1f);
            Assert.Equal(1, session.LifeCount);
            Assert.Equal(10, player.Shoot.AmmoCount);
            Assert.Empty(Log);
        }

        /// <summary>
        /// Box 0 is broken and its point collected by walking forward, giving health 10 + 3 = 13.
        /// Box 1 then produces the only PointPickup in the scene. Restoring box 0 must leave that
        /// object active and re-enable box 0's collider.
        /// </summary>
        [Fact]
        public void J20_PointBox_forgets_its_collected_point_so_Restore_spares_the_pooled_point_reused_elsewhere()
        {
            var boxes = new[] { Put<PointBox>(0f, 1f, 3f), Put<PointBox>(0f, 1f, -3f) };
            foreach (var box in boxes)
            {
                box.PointPickupPrefabName = "PointPickup";
                box.gameObject.AddComponent<BoxCollider>();
                box.gameObject.AddComponent<MeshRenderer>();
            }
            var player = Load<PowerupGameSession>();
            boxes[0].ApplyHit(0, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.up, 1);
            Frames(5);
            Input.SetAxis("MoveVertical", 1f);
            Frames(25);
            Input.SetAxis("MoveVertical", 0f);
            Assert.Equal(13, player.Health.HealthAmount);
            Assert.Null(GameObject.Find("PointPickup"));

            boxes[1].ApplyHit(0, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.up, 1);
            Frames(5);
            var point = GameObject.Find("PointPickup");
            boxes[0].Restore();
            Assert.True(point.activeSelf);
            Assert.True(boxes[0].GetComponent<Collider>().enabled);
            Assert.Empty(Log);
        }
    }
}
