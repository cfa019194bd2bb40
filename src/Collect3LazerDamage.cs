/*
 * Casts the laser ray each physics step, shortening the line and moving the impact particles to
 * the first hit, and hits any Player-tagged collider with damage 999. The line's start point is
 * set once in Start, while its end is recomputed every step from the cast length.
 */
using UnityEngine;


namespace Oblerio
{
	public class Collect3LazerDamage : MonoBehaviour
	{
		private LineRenderer line;

		//// serialized fields
		public Transform LazerDamageParticles;
		public float MaxCastDistance = 50f;

		// ------------------------------------------------------------------------
		// Use this for initialization
		// ------------------------------------------------------------------------
		void Start()
		{
			line = GetComponent<LineRenderer>();
			line.SetPosition(0, transform.position);
		}

		// ------------------------------------------------------------------------
		// FixedUpdate
		// ------------------------------------------------------------------------
		void FixedUpdate()
		{
			RaycastHit hit;
			float cast = MaxCastDistance;
			bool casted = Physics.Raycast(transform.position, transform.forward, out hit, cast);
			if (casted == true)
			{
				cast = hit.distance;

				LazerDamageParticles.rotation = Quaternion.LookRotation(hit.normal);

				// hit player
				if (hit.collider.CompareTag("Player") == true)
				{
					var hp = hit.collider.GetComponent<IHitHandler>();
					// The Player collider must carry an IHitHandler; this laser's instance ID is
					// passed as the hit source.
					hp.ApplyHit(GetInstanceID(), HitSourceType.EnvironmentLaser, transform.position, transform.forward, hit.point, 999);
				}
			}
			else
			{
				cast = MaxCastDistance;
				// With no hit, the particles sit at full range, turned half around.
				LazerDamageParticles.localRotation = Quaternion.Euler(0f, 180f, 0f);
			}
			LazerDamageParticles.localPosition = new Vector3(0f, 0f, cast);
			line.SetPosition(1, transform.position + transform.forward * cast);
		}
	} // class Collect3LazerDamage
} // namespace Oblerio
