/*
 * Drives a pooled bullet in two phases: a launch along its spawn forward, then, after AttackDelay,
 * a single straight charge at the local player. The player reference comes from a spawn callback
 * registered on each activation. Release stops the attack coroutine so a reused bullet starts over
 * from the launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Enemy08Bullet : PhysicsBullet
    {
        public float LaunchSpeed;
        public float AttackSpeed;
        public float AttackDelay;

        private Player player;
        private float rigidbody_drag;
        private Coroutine attack_coroutine;

        public override void Activate()
        {
            base.Activate();

            PlayerBodySpawn.OnLocalPlayerSpawn(OnPlayerSpawned);
            this.attack_coroutine = StartCoroutine(Attack());
        }

        protected override void ActivateFirstTime()
        {
            base.ActivateFirstTime();

            // Keeps the prefab's drag so each launch can restore it after the attack phase set it
            // to zero.
            this.rigidbody_drag = rigidbody.drag;
        }

        public override void Release()
        {
            base.Release();

            if (this.attack_coroutine != null)
            {
                StopCoroutine(this.attack_coroutine);
                this.attack_coroutine = null;
            }
        }

        private void OnPlayerSpawned(Player player)
        {
            this.player = player;
        }

        private IEnumerator Attack()
        {
            // launch
            if (this.trail != null)
            {
                // The trail is hidden during launch and restored from trail_time when the charge
                // starts.
                this.trail.time = 0f;
            }

            this.rigidbody.drag = this.rigidbody_drag;
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.AddForce((transform.forward * LaunchSpeed));
            
            // wait
            yield return new WaitForSeconds(this.AttackDelay);
            
            // Polls once per second until the spawn callback has supplied a player.
            while (player == null)
            {
                yield return new WaitForSeconds(1f);
                Debug.Log("player is null: " + (this.player == null));
            }
            
            var enemy_pos = this.transform.position;
            var player_pos = player.transform.position + Vector3.up;

            if (this.trail != null)
            {
                this.trail.time = this.trail_time;
            }
            
            // The aim is fixed once, one unit above the player's origin; the bullet does not steer
            // afterward.
            transform.rotation = Quaternion.LookRotation(player_pos - enemy_pos);
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.drag = 0f;
            this.rigidbody.AddForce((transform.forward * AttackSpeed));

            PoolManager.Pool("Enemy08BulletAttack", this.transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Empty override, so the base class's per-step logic is not run for this bullet.
        /// </summary>
        protected override void FixedUpdate()
        {
            // do nothing
        }
    }
}
