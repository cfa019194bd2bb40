/*
 * Moves a bouncing enemy at constant speed along move_direction using Rigidbody.MovePosition each
 * physics step. SearchPlayer checks once per second for a clear line to the player; when it finds
 * one, it heads straight at them and cancels any pending direction search. Otherwise,
 * SelectNewTarget picks the most open of eight horizontal directions, casting one ray per frame.
 * Each collision reflects the direction off the surface, randomizes pitch, and starts a blind
 * search that pauses player detection for one second before choosing a new direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Enemy12 : Enemy, IHitHandler
    {
        public float MoveSpeed;
        public Transform Target;

        private Rigidbody rigidbody;
        private AudioSource audio;
        
        private Vector3 move_direction;

        private bool player_visible;
        private Coroutine SelectNewTargetCoroutine;

        private bool is_blind;

        private void Awake()
        {
            this.rigidbody = GetComponent<Rigidbody>();
            this.audio = GetComponentInChildren<AudioSource>();

            // Activates itself as soon as it wakes, without waiting for an outside call.
            Activate();
        }

        public override void Activate()
        {
            base.Activate();

            this.audio.Play();
            
            StartCoroutine(SearchPlayer());
            // The handle is kept so SearchPlayer and OnCollisionEnter can tell whether a search is
            // running.
            SelectNewTargetCoroutine = StartCoroutine(SelectNewTarget(false));
        }

        public override void Release()
        {
            this.audio.Stop();
            
            base.Release();
        }

        private IEnumerator SearchPlayer()
        {
            var wait = new WaitForSeconds(1f);

            while (enabled)
            {
                // Skipped while blind, so a fresh bounce direction is not overridden during its
                // first second.
                if (player != null && !is_blind)
                {
                    Vector3 my_pos = transform.position + Vector3.up;
                    Vector3 player_pos = player.transform.position + Vector3.up;

                    var player_direction = player_pos - my_pos;
                    
                    // The ray has no length limit; the player only counts as visible if it is the
                    // first thing hit.
                    if (Physics.Raycast(my_pos, player_direction, out var hit))
                    {
                        if (hit.collider.CompareTag("Player"))
                        {
                            this.move_direction = player_direction.normalized;
                            this.player_visible = true;
                            
                            // Cancelling the search keeps it from overwriting the chase direction
                            // when it finishes.
                            if (SelectNewTargetCoroutine != null)
                            {
                                StopCoroutine(SelectNewTargetCoroutine);
                                SelectNewTargetCoroutine = null;
                            }
                            
                            yield return wait;
                            continue;
                        }
                    }
                }
                
                this.player_visible = false;
                yield return wait;
            }
        }

        private void FixedUpdate()
        {
            // Moves MoveSpeed units per second regardless of forces; for example, speed 4 with a
            // 0.02 step advances 0.08.
            this.rigidbody.MovePosition(this.rigidbody.position + this.move_direction * MoveSpeed * Time.fixedDeltaTime);
        }

        private IEnumerator SelectNewTarget(bool blind)
        {
            // Collisions start blind searches; the initial one from Activate skips the pause.
            if (blind)
            {
                is_blind = true;
                yield return new WaitForSeconds(1f);
                is_blind = false;
            }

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

            var max_distance = 0f;
            var current_distance = 0f;
            var max_direction = Vector3.zero;
                
            for (var v = 0; v < vectors.Length; v++)
            {
                // Same scan as the open-space search: each ray starts one step out, misses count
                // as 100, and ties keep the earlier direction.
                if (Physics.Raycast(transform.position + DropPos + vectors[v], vectors[v], out var hit, 100f))
                {
                    current_distance = hit.distance;
                }
                else
                {
                    current_distance = 100f;
                }

                if (current_distance > max_distance)
                {
                    max_distance = current_distance;
                    max_direction = vectors[v];
                }

                yield return null;
            }

            this.move_direction = max_direction.normalized;
            // Clearing the handle lets the next collision start a new search.
            SelectNewTargetCoroutine = null;
        }

        private void OnCollisionEnter(Collision collision)
        {
            var point = collision.contacts[0];
            
            if (collision.collider.CompareTag("Player"))
            {
                StartCoroutine(this.SpawnParticles(point));
                collision.collider.GetComponent<IHitHandler>().ApplyHit(this.GetInstanceID(), 
                    HitSourceType.EnemyShoot, transform.position, transform.forward, point.point, 5);
            } else if (collision.collider.CompareTag("Enemy10"))
            {
                if (this.GetInstanceID() > collision.collider.GetInstanceID())
                {
                    StartCoroutine(this.SpawnParticles(point));
                }
            }
            else
            {
                StartCoroutine(this.SpawnParticles(point));
            }

            // Bounce: moving along (1,0,0) into a wall with normal (-1,0,0) turns the direction to
            // (-1,0,0).
            this.move_direction = Vector3.Reflect(move_direction, point.normal);

            this.audio.pitch = UnityEngine.Random.Range(1f, 2f);
            
            // Only one search runs at a time; bounces during a search still reflect but do not
            // restart it.
            if (SelectNewTargetCoroutine == null)
            {
                SelectNewTargetCoroutine = StartCoroutine(SelectNewTarget(true));
            }
        }
        
        private IEnumerator SpawnParticles(ContactPoint point)
        {
            yield return null;
            yield return null;
            
            PoolManager.Pool("Enemy10Hit", point.point + Vector3.up * 0.01f + point.normal * 0.01f,
                Quaternion.LookRotation(point.normal));
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
        {
            if (!ApplyDamage(amount))
            {
                HitMarker.Hit();
                return false;
            }
            
            OnDead();
            return true;
        }
        
        public override void OnDead()
        {
            PoolManager.Pool("Explosion-01-3", transform.position + DropPos, Quaternion.identity);
            base.OnDead();
        }
    }
}
