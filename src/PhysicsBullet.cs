/*
 * Pooled rigidbody projectile. Components are cached on first activation. Each activation resets
 * motion, shows the mesh and collider, restarts the trail or particles and schedules auto release.
 * FixedUpdate pushes it forward while it is not kinematic. On any collision it freezes and hides,
 * spawns the pooled explosion, damages a Player-tagged collider, lets the trail or particles fade,
 * then returns to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Oblerio
{
	public class PhysicsBullet : PoolItem 
	{
		public float Speed;
		public string ExplosionPrefabName;
		public float AutoReleaseTimeout = 10f;
		public Int32 DamageToPlayer = 1;

		protected Rigidbody rigidbody;
		protected MeshRenderer mesh;
		protected new Collider collider;
		protected WaitForSeconds trail_wait;
		protected new TrailRenderer trail;
		protected ParticleSystem particles;
		protected float trail_time;

		public override void Activate () {
			base.Activate();

			// Explode leaves the body kinematic, so activation must clear that before forces apply
			// again.
			rigidbody.isKinematic = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			mesh.enabled = true;
			collider.enabled = true;
			if(trail != null) trail.enabled = true;
			if(particles != null) particles.Play();

			if(AutoReleaseTimeout > 0f)
				AutoRelease(AutoReleaseTimeout);
		}

		protected override void ActivateFirstTime () {
			base.ActivateFirstTime ();
			rigidbody = GetComponent<Rigidbody>();
			trail = GetComponentInChildren<TrailRenderer>();
			particles = GetComponentInChildren<ParticleSystem>();
			mesh = GetComponentInChildren<MeshRenderer>();
			collider = GetComponent<Collider>();

			// The fade wait is the trail's lifetime, or the particle duration when there is no
			// trail; with neither, trail_wait stays null and release is immediate.
			if(trail != null) {
				trail_time = trail.time;
				trail_wait = new WaitForSeconds(trail_time);
			} else if(particles != null) {
				trail_time = particles.duration;
				trail_wait = new WaitForSeconds(trail_time);
			}
		}

		protected virtual void FixedUpdate() {
			if(!rigidbody.isKinematic) {
				// Force scales with fixedDeltaTime; e.g. Speed 1000 with a 0.02 s step adds a
				// force of 20 along forward per step.
				rigidbody.AddForce(transform.forward * Time.fixedDeltaTime * Speed);
			}
		}

		protected virtual void OnCollisionEnter (Collision collision) {
			// The coroutine runs synchronously up to its first yield, so the bullet is already
			// frozen, hidden and non-colliding when the damage call below runs.
			StartCoroutine(Explode());
			if(collision.collider.CompareTag("Player")) {
				// A Player-tagged collider must carry an IHitHandler on the same object.
				collision.collider.GetComponent<IHitHandler>().ApplyHit(GetInstanceID(), HitSourceType.EnemyShoot, transform.position, transform.forward, collision.contacts[0].point, DamageToPlayer);
			}
		}

		protected virtual IEnumerator Explode() {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.isKinematic = true;
			mesh.enabled = false;
			collider.enabled = false;
			if(!string.IsNullOrEmpty(ExplosionPrefabName)) {
				PoolManager.Pool(ExplosionPrefabName, transform.position, Quaternion.identity);
			}

			if(trail != null) {
				// Waits for the trail to finish, turns it off, then waits the same time again
				// before release.
				yield return trail_wait;		
				trail.enabled = false;
				yield return trail_wait;
			} else if(particles != null) {
				particles.Stop();
				yield return trail_wait;
			} else if(trail_wait != null) {
				yield return trail_wait;
			}

			Release();
		}
	}

	
}
