/*
 * Keeps a hovering enemy floating above the ground below it and holds it inside a band of
 * distances from the player. It turns a pivot toward the player and fires a pooled bullet whenever
 * a ray from the pivot reaches the player. FixedUpdate applies the hover force from cast_sphere
 * and then the range-keeping force. Update sets the engine pitch from vertical speed, rotates the
 * pivot and calls shoot once next_shoot has passed. ApplyHit takes full damage from player shots
 * and a tenth from other sources. At zero health it spawns a pooled explosion and calls OnDead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Oblerio
{
	public class Enemy05 : Enemy , IHitHandler {
		public Enemy01MovementSettings MovementSettings;
		public Transform RotationPivot;
		public GameObject ExplosionPrefab;
		public AudioSource EngineSound;

		public float RotateSpeed = 50;
		public float MinPlayerDist = 5;
		public float MaxPlayerDist = 10;
		public float MoveSpeed = 5;
		public float ShootInterval = 3;
		public float BasePitch = 2;
		/// <summary>
		/// Time.time at or after which Update calls shoot; starting at zero allows a shot on the
		/// first Update that has a player.
		/// </summary>
		private float next_shoot=0;

		private Rigidbody rigidbody;
		private Collider collider;

		protected override void Start ()
		{
			base.Start();
			rigidbody = GetComponent<Rigidbody>();
		}

		public override void Activate()
		{
			base.Activate();
		}

		void FixedUpdate()
		{
			cast_sphere();

			if( player==null ){ return; }
			var dir = player.transform.position-transform.position;
			var dist = dir.magnitude;
			// Inside the band from MinPlayerDist to MaxPlayerDist no force is applied; with the
			// defaults 5 and 10, at distance 12 it is pushed toward the player and at 3 away from
			// it.
			if( dist>MaxPlayerDist )
			{
				rigidbody.AddForce( dir.normalized*MoveSpeed );
			}
			else if( dist<MinPlayerDist )
			{
				rigidbody.AddForce( -dir.normalized*MoveSpeed );
			}
		}

		void Update()
		{
			// With BasePitch 2, rising at 5 units per second gives pitch 2.5 and falling at 5
			// gives 1.5.
			EngineSound.pitch = BasePitch + rigidbody.velocity.y*.1f;
			if( player!=null )
			{
				var pos = RotationPivot.position;
				var player_pos = player.EnemyTarget.position;
				// RotateSpeed is a cap in degrees per second, so the pivot lags behind a
				// fast-moving player instead of snapping to it.
				RotationPivot.rotation = Quaternion.RotateTowards( RotationPivot.rotation, Quaternion.LookRotation(player_pos-pos) , RotateSpeed*Time.deltaTime );

				if( next_shoot<=Time.time )
				{
					shoot();
				}
			}
		}

		void shoot()
		{
			RaycastHit hit_info;
			var dir = player.EnemyTarget.position - RotationPivot.position;
			var is_hit = Physics.Raycast( RotationPivot.position , dir , out hit_info , 1000f , GameConfig.Data.AimLayerMask );
			// Only a first hit on a Player-tagged collider counts as a clear line; anything else
			// in AimLayerMask blocks the shot.
			if( is_hit && hit_info.collider.CompareTag("Player") )
			{
				next_shoot = Time.time + ShootInterval;
				var bullet = PoolManager.Pool( "enemy-05-bullet", RotationPivot.position + RotationPivot.forward*2f , RotationPivot.rotation );
			}
			else
			{
				// A blocked shot retries after a third of the interval, e.g. after 1 second with
				// ShootInterval 3, rather than the full 3.
				next_shoot = Time.time + ShootInterval/3f;
			}
		}

		/// <summary>
		/// One comparer instance is reused for every sort in cast_sphere.
		/// </summary>
		RayHitComparer hitComparer = new RayHitComparer(); 
		private void cast_sphere()
		{
			int hit_index=-1;

			var hits = Physics.RaycastAll( transform.position , Vector3.down , MovementSettings.Distance );
			// RaycastAll gives hits in no set order, so sorting by distance makes the loop below
			// pick the nearest qualifying ground.
			System.Array.Sort( hits, hitComparer );
			for(int j=0;j<hits.Length;++j)
			{
				var hit = hits[j];
				if( hit.collider.isTrigger ){ continue; }
				// A hit counts as ground only if it lies below the enemy, faces less than 80
				// degrees from straight up and is not the enemy's own object.
				if( hit.point.y<transform.position.y && 
				    Vector3.Angle( hit.normal , Vector3.up )<80f && hit.collider.gameObject!=gameObject )
				{
					hit_index = j;
					break;
				}
			}
			if( hit_index>-1 )
			{
				var intersect = hits[hit_index];
				// The push grows with how far the hit lies inside MovementSettings.Distance, and
				// the sine term swings the multiplier between 1.5 and 2.5 over time; e.g. Distance
				// 3, hit at 1, Power 10 and multiplier 2 give 2*10*2 = 40 along the surface
				// normal.
				rigidbody.AddForce( intersect.normal*( MovementSettings.Distance-intersect.distance )*MovementSettings.Power*( (float)System.Math.Sin( Time.time*4)/2f+2) );
			}
		}

		public bool ApplyHit(int source_id,HitSourceType source_type,Vector3 source,Vector3 direction,Vector3 point, int amount)
		{
			// A dead enemy ignores further hits, so the explosion and OnDead run only once.
			if( Health<=0f ){ return false; }

			if( source_type == HitSourceType.PlayerShoot )
			{
				Health -= amount;
				if( Health > 0f )
				{
					HitMarker.Hit();
				}
			}
			else
			{
				Health -= amount/10f;
			}

			if( Health>0f ){ return false; }
			// Health is clamped so that overkill damage leaves it at exactly zero.
			if( Health<0f ){ Health=0f; }

			PoolManager.Pool("enemy-05-explosion",transform.position,Quaternion.identity);

			OnDead();
			return true;
		}
		
		[System.Serializable]
		public class Enemy01MovementSettings
		{
			public float Radius;
			public float Distance=3f;
			public float Power=10f;
			public float Speed=10f;
			public float JumpPower=10f;
			public float MaxSpeed=10f;
		}

		/// <summary>
		/// Orders RaycastHit values by distance, nearest first; it casts both arguments, so it only
		/// accepts RaycastHit arrays.
		/// </summary>
		public class RayHitComparer : IComparer
		{
			public int Compare( object x, object y )
			{
				var ray = (RaycastHit)x;
				var dist = ray.distance ;
				return dist.CompareTo(  ((RaycastHit)y).distance );
			}
		}
	}	
}
