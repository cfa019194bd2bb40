/*
 * Shared base for the weapons, holding per-weapon settings, the rate-limited fire check and effect
 * helpers that subclasses call from their Shoot coroutines. Manager and Player are hidden from the
 * Inspector and must be assigned before OnUpdate runs, because almost every helper reads through
 * Manager.
 */
using System.Collections;
using UnityEngine;
using Rewired;


namespace Oblerio
{
	public abstract class BaseWeapon : MonoBehaviour
	{
		[HideInInspector]
		public WeaponManager Manager;

		[HideInInspector]
		public LocalPlayer Player;

		public WeaponType WeaponType;
		public string HitPrefabName;

		public float Frequency = 1;
		protected float last_fire_time;

		public AudioClip[] EmptySounds;
		public AudioClip[] ShootSounds;

		protected BaseWeapon() {

		}

		public virtual void OnUpdate(PlayerInputAction shoot_action)
		{
			// Fires while the button is held, at most once per 1/Frequency seconds, and not while
			// paused. Frequency 4 gives 0.25 s between shots; Frequency 0 makes the interval
			// infinite, so it never fires.
			if (shoot_action.IsPressed && Time.time > last_fire_time + 1 / this.Frequency && Time.timeScale > 0)
			{
				last_fire_time = Time.time;
				StartCoroutine(this.Shoot(this.Manager.BulletSpawnPosition.position, this.Player.Camera.Aim.transform.position));
			}
		}

		protected void PlaySound(AudioClip[] clips)
		{
			if (this.Manager.AudioSource.isPlaying)
				this.Manager.AudioSource.Stop();

			// Integer Random.Range excludes the upper bound, so the index is 0..Length-1, and
			// clips needs at least one entry.
			int rnd = Random.Range(0, clips.Length);
			this.Manager.AudioSource.PlayOneShot(clips[rnd]);
		}

		protected IEnumerator FlashLight()
		{
			if (this.Manager.MuzleFlashLight)
			{
				this.Manager.MuzleFlashLight.enabled = true;
			}
			else
			{
				yield return false;
				yield break;
			}

			// Keeps the light on for exactly one frame before turning it off.
			yield return null;

			this.Manager.MuzleFlashLight.enabled = false;
		}

		protected void CreateHit(Vector3 pos, Vector3 normal)
		{
			// Offsets the effect a tenth of the normal off the surface (0.1 units for a unit
			// normal) and faces it along the normal.
			PoolItem hit = PoolManager.Pool(this.HitPrefabName,
											pos + normal / 10, 
											Quaternion.LookRotation(normal));
		}

        protected void CreteTrail(string name, Vector3 from, Vector3 dir, float distance)
        {
            // The pooled object must be an AutoReleaseEffectPoolItem for this cast. The trail is
            // centred halfway along the path and its particle box is stretched to the full
            // distance on z; for distance 50 the centre sits 25 units ahead.
            AutoReleaseEffectPoolItem trail = (AutoReleaseEffectPoolItem)PoolManager.Pool(name, from + dir * distance / 2, Quaternion.LookRotation(dir));
            var shape = trail.Particles.shape;
            var shape_size = shape.box;
            shape_size.z = distance;
            shape.box = shape_size;
        }

        protected bool ValidToApplyHit(Collider collider)
        {
            // Colliders tagged Player never take hits. Colliders tagged RemotePlayer need a
            // TeamPlayer component and take hits only from another team. Any other collider
            // qualifies.
            return !collider.CompareTag("Player") && (
				!collider.CompareTag("RemotePlayer") || 
				collider.GetComponent<TeamPlayer>().TeamID != this.Player.Team.TeamID
					);
        }

		protected abstract IEnumerator Shoot(Vector3 from_pos, Vector3 to_pos);

        // --- Net messages ---

		public abstract void ListenRemoteEvents(NetworkObject net);
	}
}
