/*
 * Heavy single-shot weapon that spends ten rounds per shot and scales damage with the rounds
 * actually granted. Shoot(Vector3,Vector3) raycasts, sends start, end and normal, and damages the
 * target. It then hands off to ShowTrace, which draws a shrinking beam, spawns the impact effect,
 * and plays the particles and sound. Remote shots arrive through ListenRemoteEvents, are read back
 * as the same three vectors by Shoot(NetworkReader), and also pass through ShowTrace, so local and
 * remote shots render alike.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Oblerio
{
	public class HeavyRifle : BaseWeapon
	{
		public LineRenderer BulletTrace;
        public ParticleSystem Particles;
        public float StartWidth;
        public float EndWidth;
        private WaitForSeconds show_wait;

		public HeavyRifle() {

		}

		private void OnDisable()
		{
			// Deactivation stops the fade coroutine before its final step, so the beam is hidden
			// here.
			this.BulletTrace.enabled = false;
		}

		/// <summary>
		/// Shared by local and remote shots. A zero norm means the shot missed, so no impact effect
		/// is made, only a log line.
		/// </summary>
		private IEnumerator ShowTrace(Vector3 pos1, Vector3 pos2, Vector3 norm)
		{
			this.BulletTrace.SetWidth(this.StartWidth, this.EndWidth);
			this.BulletTrace.SetPosition(0, pos1);
            this.BulletTrace.SetPosition(1, pos2);
            this.BulletTrace.enabled = true;

            if (norm != Vector3.zero)
            {
                this.CreateHit(pos2, norm);
            }
			else
            {
                Debug.Log("ShowTrace: normal == zero");
            }

			this.Particles.transform.position = pos1;
			this.Particles.transform.rotation = Quaternion.LookRotation(pos2 - pos1);
			this.Particles.Play();
			this.PlaySound(this.ShootSounds);

			// Shrinks both line widths to zero over about two-thirds of a second, because t gains
			// 1.5 per second; at 60 fps that is roughly 40 frames.
			for (float t = 0; t < 1; t += Time.deltaTime * 1.5f)
			{
				this.BulletTrace.SetWidth(Mathf.Lerp(this.StartWidth, 0.0f, t), 
										  Mathf.Lerp(this.EndWidth, 0.0f, t));
				yield return null;
			}
			
            this.BulletTrace.enabled = false;
		}

		protected override IEnumerator Shoot(Vector3 from_pos, Vector3 to_pos)
		{
			NetworkWriter writer = null;
			bool is_networked = this.Manager.net != null;
			// Asks for 10 rounds, and damage is capped at 6: 10 returned gives 6, and 3 returned
			// gives 3.
			int ammo = this.Manager.ConsumeAmmo(10);
			int damage = Mathf.Min(6, ammo);
			if (ammo == 0)
			{
				// empty
				this.PlaySound(this.EmptySounds);
				if (is_networked)
				{
					writer = Manager.net.InitWriter(NetworkMessageType.ShootHeavyRifleEmpty);
					this.Manager.net.SendUnReliable(writer);
				}
				yield break;
			}

			this.PlaySound(this.ShootSounds);
			StartCoroutine(this.FlashLight());
			Vector3 direction = (to_pos - from_pos).normalized;
			// Stays zero on a miss, which tells ShowTrace to skip the impact effect.
			Vector3 norm = Vector3.zero;
          
			if (is_networked)
			{
                writer = Manager.net.InitWriter(NetworkMessageType.ShootHeavyRifle);
				writer.Write(from_pos);
			}

			RaycastHit hit;
			Vector3 pos2;
			bool is_hit = Physics.Raycast(from_pos, direction, out hit, 1000, GameConfig.Data.ShootLayerMask);
			if (!is_hit)
			{
                // The miss end point is 100 units out, the same point that is sent to other
                // clients.
                pos2 = from_pos + direction * 100;
				this.CreteTrail("ShootTrail1", from_pos, direction, 50);
                
				if (is_networked)
				{
                    writer.Write(from_pos + direction * 100);
					writer.Write(Vector3.zero);
				}
			}
			else
			{
				pos2 = hit.point;
				norm = hit.normal;
                this.CreteTrail("ShootTrail2", from_pos, direction, hit.distance);
                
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
                        // Each IHitHandler on the struck collider gets the scaled damage rather
                        // than a fixed 1.
                        hit_handler.ApplyHit(this.GetInstanceID(), HitSourceType.PlayerShoot,
                            from_pos, to_pos - from_pos, hit.point, damage);
                    }
				}
			}

            if (is_networked)
			{
				Manager.net.SendUnReliable(writer);
			}

			// Runs the whole fade in ShowTrace, so this coroutine ends only once the beam is
			// hidden.
			yield return this.ShowTrace(from_pos, pos2, norm);
		}

		// --- Net messages ---

		public override void ListenRemoteEvents(NetworkObject net)
		{
			net.AddMessageHandler(NetworkMessageType.ShootHeavyRifle, OnRemoteShoot);
			net.AddMessageHandler(NetworkMessageType.ShootHeavyRifleEmpty, OnRemoteEmpty);
		}

		private void OnRemoteShoot(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			this.StartCoroutine(this.Shoot(reader));
		}

		private void OnRemoteEmpty(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
            this.PlaySound(EmptySounds);
		}

		private IEnumerator Shoot(NetworkReader reader)
		{
			Vector3 pos1 = reader.ReadVector3();
			Vector3 pos2 = reader.ReadVector3();
			Vector3 norm = reader.ReadVector3();
			Vector3 dir =  pos2 - pos1;
			float dist = Vector3.Distance(pos1, pos2);

			this.PlaySound(this.ShootSounds);
			this.StartCoroutine(this.FlashLight());
            // Remote shots always use the ShootTrail2 trail, sized to the distance between the
            // received points.
            this.CreteTrail("ShootTrail2", pos1, dir.normalized, dist);
            
            yield return this.ShowTrace(pos1, pos2, norm);
        }
	}
}
