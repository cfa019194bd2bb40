/*
 * Runs a drifting enemy that fires pooled bullets at intervals and steers into open space.
 * ScanArea periodically casts eight horizontal rays and stores the longest clear direction in
 * free_direction. FixedUpdate pushes along that direction while the player is within 50 units, and
 * adds a push away from the player inside 20 units. Both coroutines loop while the component is
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Oblerio
{
    public class Enemy08 : Enemy
    {
        public Transform BulletSpawnPoint;
        public ParticleSystem ShootParticles;

        public float ShootInterval = 4f;
        public float MoveSpeed = 1f;

        private Vector3 free_direction;

        private Rigidbody rigidbody;

        public override void Activate()
        {
            base.Activate();
            StartCoroutine(Shoot());
            StartCoroutine(ScanArea());

            // Cached on activation; FixedUpdate uses it, so Activate must run first.
            if (rigidbody == null)
            {
                rigidbody = GetComponent<Rigidbody>();
            }
        }

        private IEnumerator Shoot()
        {
            while (enabled)
            {
                // Jitter of 0.2 seconds either way, so the default of 4 gives waits from 3.8 to
                // 4.2.
                yield return new WaitForSeconds(Random.Range(ShootInterval - 0.2f, ShootInterval + 0.2f));

                var bullet_item = PoolManager.Pool("Enemy08Bullet", BulletSpawnPoint.position, BulletSpawnPoint.rotation);
                var bullet = bullet_item.GetComponent<Enemy08Bullet>();
                
                SoundManager.Play("Gun05", BulletSpawnPoint.position);
                ShootParticles.Play();
            }
        }

        private IEnumerator ScanArea()
        {
            var vectors = new[]
            {
                new Vector3(1, 0, 0),
                new Vector3(-1, 0, 0),
                new Vector3(0, 0, 1),
                new Vector3(0, 0, -1),
                new Vector3(1, 0, 1),
                new Vector3(-1, 0, 1),
                new Vector3(1, 0, -1),
                new Vector3(-1, 0, -1),
            };

            while (enabled)
            {
                var max_distance = 0f;
                var current_distance = 0f;
                var max_direction = Vector3.zero;
                
                for (var v = 0; v < vectors.Length; v++)
                {
                    // Rays start one step out along their own direction from the DropPos offset; a
                    // miss counts as the full 100 units.
                    if (Physics.Raycast(transform.position + DropPos + vectors[v], vectors[v], out var hit, 100f))
                    {
                        current_distance = hit.distance;
                    }
                    else
                    {
                        current_distance = 100f;
                    }

                    // Strict greater-than keeps the earliest direction on ties, so when two rays
                    // both miss at 100, whichever came first in the array wins.
                    if (current_distance > max_distance)
                    {
                        max_distance = current_distance;
                        max_direction = vectors[v];
                    }

                    // One ray per frame spreads the eight casts over eight frames.
                    yield return null;
                }

                // Diagonals are normalized to unit length; if no ray beat zero, the direction
                // stays zero and steering stops.
                this.free_direction = max_direction.normalized;

                yield return new WaitForSeconds(2f);
            }
        }

        private void FixedUpdate()
        {
            if (player == null)
                return;

            var distance = Vector3.Distance(player.transform.position, transform.position);
            var move_direction = Vector3.zero;
            
            if (distance < 50f)
            {
                move_direction += free_direction * MoveSpeed;
            }
            
            if (distance < 20f)
            {
                var player_direction =  transform.position - player.transform.position;
                move_direction += player_direction.normalized * MoveSpeed;
            }
            
            this.rigidbody.AddForce(move_direction);

            // Soft speed cap: above 10, velocity loses 10% per physics step, so 12 becomes 10.8.
            if (this.rigidbody.velocity.magnitude > 10f)
            {
                this.rigidbody.velocity *= 0.9f;
            }
        }

        private void Update()
        {
            Debug.DrawRay(transform.position + DropPos + this.free_direction, this.free_direction.normalized * 10f);
        }

        /// <summary>
        /// Used by Enemy08Body; ApplyDamage's result decides whether OnDead runs.
        /// </summary>
        public bool ApplyHit(int damage_amount)
        {
            var dead = ApplyDamage(damage_amount);
            
            if (dead)
            {
                OnDead();
            }

            return dead;
        }
        
        public override void OnDead()
        {
            PoolManager.Pool("Explosion2", transform.position + DropPos, Quaternion.identity);
            base.OnDead();
        }
    }
}
