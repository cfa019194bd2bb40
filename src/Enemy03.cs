/*
 * Controls a strafing laser enemy that keeps its distance from the player and fires bursts of
 * hitscan shots. FixedUpdate moves the Rigidbody to stay between MinPlayerDist and MaxPlayerDist,
 * strafing sideways and flipping direction at walls. It also flags whether the player is within 20
 * degrees of the pivot's forward. Update turns the pivot toward the player and starts the shoot
 * coroutine when that flag is set; the coroutine clears its own handle after reloading, which
 * allows the next burst.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
    public class Enemy03 : Enemy
    {
        public Transform RotationPivot;
        public AudioSource ShootAudioSource;
        public LineRenderer[] Lazers;
        public string HitPrefabName;

        public float RotateSpeed = 50f;
        public float MaxPlayerDist = 10f;
        public float MinPlayerDist = 5f;
        public float MoveSpeed = 5f;
        public float ShootInterval = 2f;

        public int AmmoClipCapacity = 5;
        public float ReloadTimeout = 3f;

        private Rigidbody rb;
        private Coroutine shoot_coroutine;
        private bool player_in_scope;
        private bool move_right = true;

        private float lazer_timeout;
        private int lazer_index;

        private int ammo_clip_current = 5;
        private float reload_timeout;
        private float start_time;

        protected override void Start()
        {
            base.Start();
            this.rb = GetComponent<Rigidbody>();
        }

        public override void Activate()
        {
            base.Activate();
            // Clears any handle left from a previous life so Update can start a fresh burst.
            shoot_coroutine = null;

            GetComponent<Collider>().enabled = true;
            foreach (var child_collider in GetComponentsInChildren<Collider>())
                child_collider.enabled = true;

            // Staggers the first burst by a random delay of 0 to 5 seconds.
            start_time = Time.time + Random.Range(0f, 5f);
        }

        private void FixedUpdate()
        {
            if (player == null)
                return;

            var direction = player.EnemyTarget.position - AimSource.position;
            var distance = direction.magnitude;
            // Computed here but read in Update to gate shooting.
            player_in_scope = Vector3.Angle(RotationPivot.forward, direction) < 20f;

            // move
            if (distance > MaxPlayerDist)
            {
                rb.AddForce(direction.normalized * MoveSpeed);
                return;
            }

            if (distance < MinPlayerDist)
            {
                rb.AddForce(-direction.normalized * MoveSpeed);
                return;
            }

            if (move_right)
            {
                // Probes 2 units to the side; a hit flips the strafe direction for the next
                // physics step.
                if (Physics.Raycast(RotationPivot.position, RotationPivot.right, 2f)) // wall detected
                {
                    move_right = false;
                }
                else
                {
                    rb.AddForce(RotationPivot.right * MoveSpeed);
                }

                return;
            }

            // move left
            if (Physics.Raycast(RotationPivot.position, -RotationPivot.right, 2f)) // wall detected
            {
                move_right = true;
            }
            else
            {
                rb.AddForce(-RotationPivot.right * MoveSpeed);
            }
        }

        private void Update()
        {
            if (player == null)
                return;

            var ship_position = RotationPivot.position;
            var player_position = player.EnemyTarget.position;

            var ship_rotation = RotationPivot.rotation;
            var target_rotation = Quaternion.LookRotation(player_position - ship_position);

            // Turns at most RotateSpeed degrees per second, so the aim lags behind a moving
            // player.
            RotationPivot.rotation =
                Quaternion.RotateTowards(ship_rotation, target_rotation, RotateSpeed * Time.deltaTime);

            // shoot_coroutine stays non-null for the whole burst and reload, so only one burst
            // runs at a time.
            if (player_in_scope && shoot_coroutine == null && Time.time > start_time)
            {
                shoot_coroutine = StartCoroutine(shoot());
            }
        }

        private IEnumerator shoot()
        {
            var shoot_wait = new WaitForSeconds(ShootInterval);
            var reload_wait = new WaitForSeconds(ReloadTimeout);

            lazer_index = 0;

            for (var ammo_current = 0; ammo_current < AmmoClipCapacity; ammo_current++)
            {
                ShootAudioSource.Play();

                // Advances lazer_index before use and wraps at Lazers.Length; with two lazers it
                // picks 1, 0, 1, 0, so the first shot comes from index 1.
                var lazer = Lazers[lazer_index = (++lazer_index == Lazers.Length) ? lazer_index = 0 : lazer_index];
                // Scaled by 100 so a miss draws the beam 100 units out; the raycast itself still
                // reaches 1000.
                var shoot_direction = lazer.transform.forward * 100f;

                var is_hit = Physics.Raycast(lazer.transform.position, shoot_direction,
                    out var hit, 1000f, GameConfig.Data.ShootLayerMask);


                lazer.enabled = true;
                lazer.SetPosition(0, lazer.transform.position);
                lazer.SetPosition(1, is_hit ? hit.point : lazer.transform.position + shoot_direction);

                if (is_hit)
                {
                    var hit_handler = hit.collider.GetComponent<IHitHandler>();

                    if (hit_handler != null)
                    {
                        hit_handler.ApplyHit(GetInstanceID(), HitSourceType.EnemyShoot, lazer.transform.position,
                            shoot_direction,
                            hit.point, 1);
                    }

                    PoolManager.Pool(HitPrefabName, hit.point, Quaternion.LookRotation(hit.normal));
                }

                // For 0.1 seconds the beam's start slides forward at 15 units per second,
                // shortening it toward the end point before it is hidden.
                var timeout = 0.1f;
                var pos = lazer.transform.position;
                shoot_direction = shoot_direction.normalized;

                while (timeout > 0f)
                {
                    timeout -= Time.deltaTime;
                    pos += shoot_direction * Time.deltaTime * 15f;
                    lazer.SetPosition(0, pos);
                    yield return null;
                }

                lazer.enabled = false;
                yield return shoot_wait;
            }

            // After AmmoClipCapacity shots, each followed by a ShootInterval wait, the reload wait
            // runs before the handle clears.
            yield return reload_wait;

            shoot_coroutine = null;
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point,
            int amount)
        {
            if (Health <= 0f)
                return false;
            
            // Player shots deal full damage and show the hit marker; others deal a third, so an
            // amount of 3 removes 1.
            if (source_type == HitSourceType.PlayerShoot)
            {
                Health -= amount;
                HitMarker.Hit();
            }
            else
            {
                Health -= amount / 3f;
            }
            
            if (Health > 0f)
                return false;

            if (Health < 0f)
            {
                Health = 0f;
            }

            // Colliders are turned off so the dead enemy takes no more hits; Activate turns them
            // back on.
            GetComponent<Collider>().enabled = false;
            foreach (var child_collider in GetComponentsInChildren<Collider>())
                child_collider.enabled = false;
            PoolManager.Pool("Explosion-01", transform.position + DropPos, Quaternion.identity);

            OnDead();

            return true;
        }
    }
}
