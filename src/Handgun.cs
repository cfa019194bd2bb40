/*
 * Single hitscan weapon with split input: each new press fires at once, and holding the trigger
 * keeps firing at the Frequency rate. Shoot(Vector3,Vector3) consumes one round, raycasts, draws
 * the trace and trail, damages the target, and sends start, end and normal under ShootHandgun.
 * Shoot(NetworkReader) replays that message on other clients by reading the same three vectors in
 * order. An empty magazine yields only the empty sound and a ShootHandgunEmpty message.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Oblerio
{
	public class Handgun : BaseWeapon
	{
		public LineRenderer BulletTrace;
		public float ShowTime = 0.2f;
		private WaitForSeconds show_wait;

		public Handgun() {

		}

		void Start()
		{
			// Cached from ShowTime at Start, so later edits to ShowTime have no effect on the
			// trace duration.
			this.show_wait = new WaitForSeconds(this.ShowTime);
		}

		private void OnDisable()
		{
			// Deactivating the object stops its coroutines, so the hide step at the end of Shoot
			// may not run; the trace is hidden here instead.
			this.BulletTrace.enabled = false;
		}

		public override void OnUpdate(PlayerInputAction shoot_action)
		{
			if (shoot_action.WasPressed)
			{
				// A new press skips the cooldown check but still resets last_fire_time, so a held
				// trigger waits a full interval before the next automatic shot.
				if (Time.timeScale > 0)
                {
					last_fire_time = Time.time;
					StartCoroutine(this.Shoot(this.Manager.BulletSpawnPosition.position, this.Player.Camera.Aim.transform.position));
                }
			}
			else if (shoot_action.IsPressed && Time.time > last_fire_time + 1 / this.Frequency && Time.timeScale > 0)
			{
				last_fire_time = Time.time;
				StartCoroutine(this.Shoot(this.Manager.BulletSpawnPosition.position, this.Player.Camera.Aim.transform.position));
			}
		}


		protected override IEnumerator Shoot(Vector3 from_pos, Vector3 to_pos)
		{
			NetworkWriter writer = null;
			bool is_networked = this.Manager.net != null;
			int ammo = this.Manager.ConsumeAmmo(1);
			// Zero rounds means the shot is dry: only the empty sound and a payload-free message,
			// with no trace or raycast.
			if (ammo == 0)
			{
				// empty
                this.PlaySound(this.EmptySounds);
				if (is_networked)
				{
					writer = Manager.net.InitWriter(NetworkMessageType.ShootHandgunEmpty);
					this.Manager.net.SendUnReliable(writer);
				}
				yield break;
			}

			this.PlaySound(this.ShootSounds);
			StartCoroutine(this.FlashLight());
			Vector3 direction = (to_pos - from_pos).normalized;

			this.BulletTrace.SetPosition(0, from_pos);
			this.BulletTrace.enabled = true;

			if (is_networked)
			{
				writer = Manager.net.InitWriter(NetworkMessageType.ShootHandgun);
				writer.Write(from_pos);
			}

			RaycastHit hit;
			// Casts up to 1000 units on the shoot layers; on a miss the trace still stops at 100
			// units.
			bool is_hit = Physics.Raycast(from_pos, direction, out hit, 1000, GameConfig.Data.ShootLayerMask);
			if (!is_hit)
			{
				this.BulletTrace.SetPosition(1, from_pos + direction * 100);
                this.CreteTrail("ShootTrail1", from_pos, direction, 50);

				// Same as checking is_networked, because writer is assigned exactly when
				// networked.
				if (writer != null)
				{
                    writer.Write(from_pos + direction * 100);
					// A zero normal tells the receiver the shot missed, so no impact effect is
					// spawned there.
					writer.Write(Vector3.zero);
                }

			}
			else
			{
				this.BulletTrace.SetPosition(1, hit.point);
				this.CreateHit(hit.point, hit.normal);
                this.CreteTrail("ShootTrail1", from_pos, direction, hit.distance);

                if (is_networked)
                {
                    writer.Write(hit.point);
					writer.Write(hit.normal);
                }

				if (this.ValidToApplyHit(hit.collider))
                {
                    IHitHandler[] hitHandlers = hit.collider.GetComponents<IHitHandler>();
                    foreach (IHitHandler hit_handler in hitHandlers)
                    {
                        // Each IHitHandler on the collider gets 1 damage, along with the
                        // unnormalized aim vector to_pos - from_pos.
                        hit_handler.ApplyHit(this.GetInstanceID(), HitSourceType.PlayerShoot,
                            from_pos, to_pos - from_pos, hit.point, 1);
                    }
				}

			}


			if (is_networked)
			{
				// Sent after both branches have written end point and normal, so the payload is
				// always three vectors.
				Manager.net.SendUnReliable(writer);
            }

			yield return this.show_wait;
			this.BulletTrace.enabled = false;
		}

        // --- Net messages ---

		public override void ListenRemoteEvents(NetworkObject net)
		{
			net.AddMessageHandler(NetworkMessageType.ShootHandgun, OnRemoteShoot);
            net.AddMessageHandler(NetworkMessageType.ShootHandgunEmpty, OnRemoteEmpty);
		}

		private void OnRemoteShoot(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			this.StartCoroutine(this.Shoot(reader));
		}

		private void OnRemoteEmpty(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			this.PlaySound(this.EmptySounds);
		}

        private IEnumerator Shoot(NetworkReader reader)
		{
            Vector3 pos1 = reader.ReadVector3();
			Vector3 pos2 = reader.ReadVector3();
			Vector3 norm = reader.ReadVector3();
			Vector3 dir = pos2 - pos1;
			// Example: pos1 (0,0,0) and pos2 (10,0,0) give dist 10 and a trail centred 5 units
			// along x.
			float dist = Vector3.Distance(pos1, pos2);

            this.BulletTrace.SetPosition(0, pos1);
            this.BulletTrace.SetPosition(1, pos2);
            this.BulletTrace.enabled = true;
            if (norm != Vector3.zero)
            {
                this.CreateHit(pos2, norm);
            }
			this.PlaySound(this.ShootSounds);
			StartCoroutine(this.FlashLight());
            this.CreteTrail("ShootTrail1", pos1, dir.normalized, dist);

            yield return this.show_wait;
            this.BulletTrace.enabled = false;
        }
	}
}
