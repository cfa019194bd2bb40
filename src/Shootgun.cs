/*
 * Spread weapon that fires one pellet per LineRenderer in BulletTraces. Shoot(Vector3,Vector3)
 * asks for as many rounds as there are traces, casts that many randomly deflected rays, draws each
 * on its own trace, and damages what they hit. Meanwhile it writes the start point, the pellet
 * count, and an end point and normal per pellet into one ShootShootgun message.
 * Shoot(NetworkReader) reads that layout back in the same order to redraw the pellets remotely.
 * All traces are hidden together after ShowTime.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Oblerio
{
	public class Shootgun : BaseWeapon
	{
		public LineRenderer[] BulletTraces;
		public ParticleSystem Particles;

		public float Spread = 1;
		public float ShowTime = 0.1f;
        private WaitForSeconds show_wait;
        /// <summary>
        /// Overwritten to 2 in Start, so once the object has started each pellet deals 2 damage.
        /// </summary>
        private float HitDamage = 1;


		public Shootgun() {

		}

		void Start()
		{
            this.HitDamage = 2;
			this.show_wait = new WaitForSeconds(this.ShowTime);
		}

		private void OnDisable()
		{
			foreach (LineRenderer trace in this.BulletTraces)
				trace.enabled = false;
		}

		protected override IEnumerator Shoot(Vector3 from_pos, Vector3 to_pos)
		{
            NetworkWriter writer = null;
            bool is_networked = this.Manager.net != null;
            // The result is the pellet count and indexes BulletTraces, so it must not exceed
            // BulletTraces.Length.
            int ammo = this.Manager.ConsumeAmmo(this.BulletTraces.Length);
            if (ammo == 0)
            {
                // empty
                this.PlaySound(this.EmptySounds);
                if (is_networked)
                {
                    writer = Manager.net.InitWriter(NetworkMessageType.ShootShootgunEmpty);
                    this.Manager.net.SendUnReliable(writer);
                }
                yield break;
            }

			this.PlaySound(this.ShootSounds);
			StartCoroutine(this.FlashLight());

			this.Particles.transform.position = from_pos;
			this.Particles.transform.rotation = Quaternion.LookRotation(to_pos - from_pos);
			this.Particles.Play();
			
			Vector3 direction = (to_pos - from_pos).normalized;

			if (is_networked)
			{
				writer = Manager.net.InitWriter(NetworkMessageType.ShootShootgun);
                writer.Write(from_pos);
                // The count tells the receiver how many end point and normal pairs follow.
                writer.Write(ammo);
            }

            for (int i = 0; i < ammo; i++)
			{
				// Each axis gets an independent offset in [-Spread, Spread] added to the unit aim
				// direction, without renormalising. With aim (0,0,1) and offset (0.5,0,0), the
				// pellet heads along (0.5,0,1).
				Vector3 dir = direction + new Vector3(Random.Range(-this.Spread, this.Spread),
													  Random.Range(-this.Spread, this.Spread),
													  Random.Range(-this.Spread, this.Spread));
				RaycastHit hit;
				bool is_hit = Physics.Raycast(from_pos, dir, out hit, 1000, GameConfig.Data.ShootLayerMask);

				LineRenderer trace = this.BulletTraces[i];
				trace.SetPosition(0, from_pos);
				trace.enabled = true;

				if (!is_hit)
				{
					// Because dir is not unit length, a miss end point lies 100 times dir away,
					// e.g. (50,0,100) for the example above.
					trace.SetPosition(1, from_pos + dir * 100);
                    if (is_networked)
                    {
                        writer.Write(from_pos + dir * 100);
						// A zero normal marks this pellet as a miss for the receiver.
						writer.Write(Vector3.zero);
                    }
				}
				else
				{
					trace.SetPosition(1, hit.point);
					this.CreateHit(hit.point, hit.normal);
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
                            // The float HitDamage is truncated to int for each pellet, and every
                            // IHitHandler on the collider receives it.
                            hit_handler.ApplyHit(this.GetInstanceID(), HitSourceType.PlayerShoot,
											     from_pos, to_pos - from_pos, hit.point, 
                                                 (int)this.HitDamage);
                        }
					}

				}
			}

            if (is_networked)
            {
                Manager.net.SendUnReliable(writer);
            }

			yield return this.show_wait;

			// Hides every trace, including any beyond the pellet count.
			foreach (LineRenderer trace in this.BulletTraces)
				trace.enabled = false;
		}

		private IEnumerator Shoot(NetworkReader reader)
		{
			Vector3 pos1 = reader.ReadVector3();
			// Clamped to 0..BulletTraces.Length, so a count larger than this weapon's trace array
			// cannot index past it.
			int count = Mathf.Clamp(reader.ReadInt32(), 0, this.BulletTraces.Length);

            for (int i = 0; i < count; i++)
			{
				LineRenderer trace = this.BulletTraces[i];
				Vector3 pos2 = reader.ReadVector3();
				Vector3 norm = reader.ReadVector3();

				trace.SetPosition(0, pos1);
				trace.SetPosition(1, pos2);
				trace.enabled = true;

				if (norm != Vector3.zero)
				{
					this.CreateHit(pos2, norm);
				}
			}

			this.PlaySound(this.ShootSounds);
			StartCoroutine(this.FlashLight());
			yield return this.show_wait;
			foreach (LineRenderer trace in this.BulletTraces)
				trace.enabled = false;
		}


		// --- Net messages ---

		public override void ListenRemoteEvents(NetworkObject net)
		{
			net.AddMessageHandler(NetworkMessageType.ShootShootgun, OnRemoteShoot);
			net.AddMessageHandler(NetworkMessageType.ShootShootgunEmpty, OnRemoteEmpty);
		}

		private void OnRemoteShoot(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			LogUI.Write("ShootShootgun");
			this.StartCoroutine(this.Shoot(reader));
		}

		private void OnRemoteEmpty(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			LogUI.Write("ShootShootgunEmpty");
			this.PlaySound(this.EmptySounds);
        }
	}
}
