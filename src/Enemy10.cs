/*
 * Controls a ramming enemy that repeatedly brakes and then lunges at the player. The Move
 * coroutine alternates waiting, braking and a single AttackForce push. FixedUpdate turns the
 * trails along the velocity and sets a target engine pitch that Update eases toward. Collisions
 * spawn impact effects after two frames and deal 4 damage to anything tagged Player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Enemy10 : Enemy, IHitHandler
    {
        public float AttackForce;
        public Transform Trails;
        
        private Rigidbody rigidbody;
        private AudioSource audio;
        
        private float target_pitch;
        
        private void Awake()
        {
            this.rigidbody = GetComponent<Rigidbody>();
            this.audio = GetComponentInChildren<AudioSource>();
        }

        public override void Activate()
        {
            base.Activate();
            
            this.audio.Play();
            StartCoroutine(Move());
        }

        public override void Release()
        {
            // Resets pitch so a reused instance starts silent and does not carry over the last
            // speed.
            this.target_pitch = 0f;

            if (this.audio != null)
            {
                this.audio.pitch = 0f;
                this.audio.Stop();
            }

            base.Release();
        }

        private IEnumerator Move()
        {
            rigidbody.velocity = Vector3.zero;
            var wait1 = new WaitForSeconds(1);

            yield return wait1;

            while (enabled)
            {
                // While still flying fast from a lunge, the check runs only once per second.
                while (rigidbody.velocity.magnitude > 15f)
                {
                    yield return wait1;
                }
                
                // Brakes 10% per frame until speed is at most 1; starting from 10, that takes 22
                // frames.
                while (rigidbody.velocity.magnitude > 1)
                {
                    rigidbody.velocity *= 0.9f;
                    yield return null;
                }
    
                if (player != null)    
                {
                    var player_direction = player.transform.position - transform.position;
                    rigidbody.AddForce(player_direction.normalized * AttackForce);
                }
                
                yield return null;
            }
        }

        private void Update()
        {
            this.audio.pitch = Mathf.Lerp(this.audio.pitch, this.target_pitch, Time.deltaTime * 2f);
        }

        private void FixedUpdate()
        {
            var velocity_magnitude = this.rigidbody.velocity.magnitude;
            // Pitch scales with speed: 10 units per second targets 0.5, and 20 targets 1.
            target_pitch = velocity_magnitude / 20f;
            
            if (velocity_magnitude > 0f)
            {
                // A 360 degree step snaps the trails to the velocity direction at once.
                this.Trails.rotation = Quaternion.RotateTowards(this.Trails.rotation,
                    Quaternion.LookRotation(this.rigidbody.velocity, Vector3.up), 360);
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only the first contact point is used for effects and damage.
            var point = collision.contacts[0];
            
            if (collision.collider.CompareTag("Player"))
            {
                StartCoroutine(this.SpawnParticles(point));
                collision.collider.GetComponent<IHitHandler>().ApplyHit(this.GetInstanceID(), 
                    HitSourceType.EnemyShoot, transform.position, transform.forward, point.point, 4);
            } else if (collision.collider.CompareTag("Enemy10"))
            {
                // Between two Enemy10-tagged bodies, particles spawn only when this instance ID
                // exceeds the other collider's.
                if (this.GetInstanceID() > collision.collider.GetInstanceID())
                {
                    StartCoroutine(this.SpawnParticles(point));
                }
            }
            else
            {
                StartCoroutine(this.SpawnParticles(point));
            }
        }

        private IEnumerator SpawnParticles(ContactPoint point)
        {
            // Two frames pass before the effect spawns, and it is nudged 0.01 along up and along
            // the normal to sit just off the surface.
            yield return null;
            yield return null;
            
            PoolManager.Pool("Enemy10Hit", point.point + Vector3.up * 0.01f + point.normal * 0.01f,
                Quaternion.LookRotation(point.normal));
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
        {
            // Every source deals full damage; a non-fatal hit flashes the hit marker.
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
