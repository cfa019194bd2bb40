/*
 * Keeps a rigidbody hovering above the ground. Each physics step casts five downward rays, one
 * from the centre and four from points Radius away, and picks the nearest valid ground hit. The
 * board is then pushed along that surface normal, and the push grows the further the board has
 * sunk below Distance. Hits from other sources apply an impulse at the hit point. Radius defaults
 * at start from the collider's bounds.
 */
using UnityEngine;
using System.Collections;
using Rewired;

namespace Oblerio
{
	[RequireComponent(typeof(Rigidbody))]
	public class HoverBoard : MonoBehaviour, IHitHandler
	{
		[HideInInspector]
		public AlignCamera Camera;
		[HideInInspector]
		public bool EnableControls;

		[SerializeField]
		private float Distance = 3;
		[SerializeField]
		private float Radius;
		[SerializeField]
		private float Power = 10;
		[SerializeField]
		private float Speed = 10;
		[SerializeField]
		private float JumpPower = 10;
		[SerializeField]
		private float MaxSpeed = 10;
		[SerializeField]
		private ForceMode ForceMode;
		public AudioSource audio;

		public new Rigidbody rigidbody;
		public new Collider collider;
		private bool jump;
		private Vector3 ground_normal;

		void Start()
		{
			// Uses half the bounds diagonal scaled by 0.65: a 2×2×2 box has a diagonal of about
			// 3.46, giving a radius of about 1.13.
			if (Radius == 0)
				Radius = Vector3.Distance(collider.bounds.min, collider.bounds.max) / 2 * 0.65f;
		}

		void FixedUpdate()
		{
			float ground_distance = cast_5rays();
		}

		float cast_5rays()
		{
			RaycastHit hit = new RaycastHit();
			bool hit_detected = false;
			float nearest_dist = Mathf.Infinity;

			Vector3[] origins = new Vector3[5];
			// Starts just below the board's centre.
			Vector3 orig = transform.position + Vector3.down * 0.05f;

			float ground_distance = 0;
			origins[0] = orig;
			// The offsets use world axes, so the ray pattern does not rotate with the board.
			origins[1] = orig + Vector3.forward * Radius;
			origins[2] = orig + Vector3.back * Radius;
			origins[3] = orig + Vector3.left * Radius;
			origins[4] = orig + Vector3.right * Radius;

			for (int i=0; i<origins.Length; ++i)
			{
				RaycastHit ray_hit;
				bool hit_ = Physics.Raycast(origins[i], Vector3.down, out ray_hit, Distance);
				// Trigger colliders are ignored.
				if (hit_ && !ray_hit.collider.isTrigger)
				{
					// A hit counts only if it lies below the board's centre, on a surface tilted
					// less than 90 degrees from up, and not on the board itself; the nearest such
					// hit wins.
					if (ray_hit.point.y < transform.position.y && Vector3.Angle(ray_hit.normal, Vector3.up) < 90 && ray_hit.collider.gameObject != gameObject)
						if (ray_hit.distance < nearest_dist)
						{
							hit = ray_hit;
							nearest_dist = ray_hit.distance;
							hit_detected = true;
						}
				}
			}

			if (hit_detected)
			{
				// The force is half the gap between Distance and the hit distance, times Power,
				// times a factor that swings between 1.5 and 2.5 over time. With Distance 3, a hit
				// at 1 and Power 10 this gives 1 × 10 × 1.5 to 2.5, so 15 to 25. The ray length
				// caps hits at Distance, so the force is never negative.
				float dif = ((Distance / 2) - (hit.distance / 2)) * Power * (Mathf.Sin(Time.time * 4) / 2 + 2);
				rigidbody.AddForce(hit.normal * dif);
				ground_distance = hit.distance;
				ground_normal = hit.normal;
			}

			// Returns 0 when no ground was found.
			return ground_distance;
		}

		void apply_control(float ground_distance)
		{
		}

		public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			// The direction vector is used as the impulse unchanged, so its length sets the
			// strength; amount plays no part.
			rigidbody.AddForceAtPosition(direction, point, ForceMode.Impulse);
			return false;
		}

		/// <summary>
		/// Orders raycast hits by ascending distance for non-generic sorting.
		/// </summary>
		public class RayHitComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				float xx = ((RaycastHit)x).distance;
				return xx.CompareTo(((RaycastHit)y).distance);
			}
		}
		private RayHitComparer hitComparer = new RayHitComparer();
	}
}
