/*
 * Drives a spinning enemy that pushes toward the player and, once within ActivationDistance,
 * slides its shields open and turns on four lasers. FixedUpdate chooses open or closed, applies
 * forces and raycasts each laser, then stores beam lengths that Update uses to draw the beams.
 * While closed, the shell absorbs every hit. While open, hits lower Health, and a fatal one runs
 * OnDead, which blows the shields off. The is_reused flag set on death makes the next Activate
 * reattach them.
 */
using UnityEngine;

namespace Oblerio
{
    public class Enemy02 : Enemy, IHitHandler
    {
        public Enemy02Shield[] Shields;
        /// <summary>
        /// Indexed 0 to 3 in Update and FixedUpdate, so at least four entries are needed, matching
        /// the size of laser_length.
        /// </summary>
        public LineRenderer[] Lasers;
        public string HitPrefabName;

        public AudioClip[] ShieldHits;
        public AudioClip[] DamageHits;

        public Transform ExplosionPos;

        public float OpenInterval = 1f;

        public float OpenScale = 1f;
        public float RotationSpeed = 1f;
        public float ActivationDistance = 1f;
        public float LaserDistance = 1f;
        public float MoveSpeed = 1f;

        private bool is_open;
        private bool is_reused;

        private AudioSource audio;
        private Collider collider;

        /// <summary>
        /// Beam length per laser from the latest FixedUpdate raycast: the hit distance, or
        /// LaserDistance on a miss.
        /// </summary>
        private float[] laser_length = new float[4];

        protected override void Start()
        {
            base.Start();
            this.audio = GetComponent<AudioSource>();
            this.collider = GetComponent<Collider>();
        }

        public override void Activate()
        {
            base.Activate();

            // On the first activation the shields are still attached, so restoring is only needed
            // after a death.
            if (is_reused)
            {
                this.collider.enabled = true;
                
                foreach (var shield in Shields)
                {
                    shield.Restore();
                }
            }
        }

        private void Open()
        {
            // The guard keeps shields from being shifted twice, since Open moves them relative to
            // their current position.
            if (is_open)
                return;

            is_open = true;
               
            foreach (var shield in Shields)
            {
                shield.Open();
            }

            foreach (var laser in Lasers)
            {
                laser.enabled = true;
            }
        }

        private void Close()
        {
            // Same guard as Open; a second Close would shift the shields another OpenScale past
            // their closed spot.
            if (!is_open)
                return;
            
            is_open = false;

            foreach (var shield in Shields)
            {
                shield.Close();
            }
            
            foreach (var laser in Lasers)
            {
                laser.enabled = false;
            }
        }

        private void Update()
        {
            transform.Rotate(Vector3.up * RotationSpeed * Time.deltaTime);

            if (is_open)
            {
                // Each beam is drawn in world space from its laser along the forward axis,
                // stopping where FixedUpdate's raycast hit.
                for (var i = 0; i < 4; i++)
                {
                    var laser = Lasers[i];
                    laser.SetPosition(0, laser.transform.position);
                    laser.SetPosition(1, laser.transform.position + laser.transform.forward * laser_length[i]);
                }
            }
        }

        private void FixedUpdate()
        {
            if (player == null)
                return;

            var distance = Vector3.Distance(player.transform.position, transform.position);
            
            if (distance <= ActivationDistance)
            {
                Open();
            }
            else
            {
                Close();
            }
            
            var direction = (player.transform.position - transform.position);
            
            var rigidbody = GetComponent<Rigidbody>();
            rigidbody.AddForce(direction.normalized * MoveSpeed);

            // Braking: beyond 17 units, above speed 5 and heading more than 20 degrees off the
            // player direction, a counter-force of 0.7 times the velocity is added, so a velocity
            // of 8 gets 5.6 pushed back.
            if (distance > 17f && Vector3.Angle(rigidbody.velocity, direction) > 20f)
            {
                if (rigidbody.velocity.magnitude > 5f)
                {
                    rigidbody.AddForce(-rigidbody.velocity * 0.7f);
                }
            }

            for (var i = 0; i < 4; i++)
            {
                var laser = Lasers[i];

                var is_hit = Physics.Raycast(laser.transform.position, laser.transform.forward, out var hit,
                    LaserDistance, GameConfig.Data.ShootLayerMask);

                if (!is_hit)
                {
                    laser_length[i] = LaserDistance;
                    continue;
                }

                laser_length[i] = hit.distance;
                
                if (!is_open || !hit.collider.CompareTag("Player"))
                    continue; // closed, or no player hit
                
                var hit_handler = hit.collider.GetComponent<IHitHandler>();

                if (hit_handler != null)
                {
                    // A laser touching the player applies 999 damage in every physics step it
                    // stays in contact while open.
                    hit_handler.ApplyHit(GetInstanceID(), HitSourceType.EnvironmentLaser,
                        laser.transform.position, -hit.normal, hit.point, 999);
                }
            }
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
        {
            // Closed, the hit is absorbed; only player shots play a shield sound, and other
            // sources stay silent.
            if (!is_open)
            {
                if (source_type == HitSourceType.PlayerShoot)
                {
                    SoundManager.PlayRandom(audio, ShieldHits);
                }
                
                return false; // shielded
            }

            PoolManager.Pool(HitPrefabName, point, Quaternion.identity);

            if (Health <= 0f)
                return false; // already dead (bullet collided twice, for example)

            // Player shots deal full damage and flash the hit marker; other sources deal a fifth,
            // so an amount of 10 removes 2 Health.
            if (source_type == HitSourceType.PlayerShoot)
            {
                Health -= amount;
                HitMarker.Hit();
            }
            else
            {
                Health -= amount / 5f;
            }

            if (Health > 0f)
            {
                SoundManager.PlayRandom(audio, DamageHits);
                return false; // damaged
            }

            // Clamps overkill so Health never stays negative; for example, Health 3 hit for 10
            // ends at 0.
            if (Health < 0f)
            {
                Health = 0f;
            }

            OnDead();
            
            return true; // fatal
        }

        public override void OnDead()
        {
            // Closing first returns the shields to their closed offset before they are detached.
            if (is_open)
            {
                Close();
            }
            
            is_reused = true;
            collider.enabled = false;

            PoolManager.Pool("Explosion-01", ExplosionPos.position, Quaternion.identity);
            
            foreach (var shield in Shields)
            {
                shield.Explode();
            }
            
            base.OnDead();
        }
    }
}
