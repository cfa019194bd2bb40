/*
 * Moves a rigidbody enemy around the player's predicted position and fires three-shot volleys of
 * homing bullets from a cannon. FixedUpdate predicts the player one velocity step ahead. From that
 * point it computes the cannon's aim rotation with an arc lift, a distance-scaled shot force and a
 * movement force. Update eases the cannon toward that aim. ShootCoroutine, started by Activate,
 * reads the shoot_force most recently set by FixedUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace  Oblerio
{
	public class Enemy15 : RigidbodyEnemy  {
		public Transform Cannon;
		public Transform BulletSpawnPos;

		public float TargetUpShift1;
		public float TargetUpShift2;

		public float ShootForce;
		public float ShootForceDistScale;
		public float ShootInterval;
		private float shoot_force;
		public float ShootSpread;

		public float MoveSpeed;
		public float AimSpeed;

		private Quaternion aim_rotation;

		private void Awake()
		{
			HitHandlerProxy[] hit_handlers = GetComponentsInChildren<HitHandlerProxy>();
			foreach(var hit_handler in hit_handlers)
			{
				// Every HitHandlerProxy in the children routes its hits to this enemy's ApplyHit.
				hit_handler.OnHit+=ApplyHit;
			}
		}

		public override void Activate()
		{
			base.Activate();
			StartCoroutine(ShootCoroutine());
		}

		IEnumerator ShootCoroutine()
		{
			// The first volley waits a random time within half a second of ShootInterval.
			yield return new WaitForSeconds( Random.Range(ShootInterval-.5f,ShootInterval+.5f) );

			var wait1 = new WaitForSeconds(ShootInterval);
			var wait2 = new WaitForSeconds(.5f);

			while( player==null ){ yield return wait2; }

			while(enabled)
			{
				yield return wait1;

				for(int i=0;i<3;++i)
				{
					var bullet = PoolManager.Pool("Enemy15Bullet",BulletSpawnPos.position,BulletSpawnPos.rotation) as Enemy15Bullet;

					var dir = BulletSpawnPos.forward+new Vector3( Random.Range(-ShootSpread,ShootSpread),Random.Range(-ShootSpread,ShootSpread),Random.Range(-ShootSpread,ShootSpread) );
					
					// The final force is capped at 22; e.g. ShootForce 5 with shoot_force 3 gives
					// 15, with 6 gives 30 and is capped to 22.
					var force = Mathf.Clamp( ShootForce*shoot_force , 0f, 22f );
					bullet.Puch( dir*force , player.EnemyTarget.position );

					SoundManager.Play("Gun05",BulletSpawnPos.position);
					yield return wait2;
				}
			}
		}

		void Update()
		{
			if( player!=null )
			{
				Cannon.rotation = Quaternion.Lerp(Cannon.rotation , aim_rotation , Time.deltaTime*AimSpeed );
			}
		}

		void FixedUpdate()
		{
			if( player==null ){ return; }

			// The aim point is the player's target plus its velocity, i.e. where it would be in
			// about one second.
			var player_target_pos = player.EnemyTarget.position + player.Velocity;
			var player_aim_dist = player_target_pos - Cannon.position;
			var player_aim_dist_sqr = player_aim_dist.sqrMagnitude;

			// A different divisor is used depending on whether the player is level with or above
			// this enemy, or below it.
			var target_shift = player.transform.position.y>=transform.position.y ? TargetUpShift1 : TargetUpShift2;
			// The lift grows with the squared distance; e.g. a squared distance of 100 with a
			// divisor of 50 aims 2 units above the predicted point.
			var target_pos = player_target_pos + Vector3.up*(player_aim_dist_sqr/target_shift);
			aim_rotation = Quaternion.LookRotation( target_pos - Cannon.position );
			// The scale never drops below 1, so close shots still use at least the base
			// ShootForce.
			shoot_force = Mathf.Clamp( player_aim_dist_sqr/ShootForceDistScale , 1f , float.MaxValue );

			var move_to = player.transform.position + player.Velocity - transform.position;
			var dist = move_to.sqrMagnitude;
			// A squared distance of 100 is 10 units; farther away it closes in, nearer it pushes
			// four times harder along the player's heading minus the direction to the player.
			if( dist>100f )
			{
				Rigidbody.AddForce( move_to.normalized*Time.fixedDeltaTime*MoveSpeed );
			}
			else
			{
				Rigidbody.AddForce( ( player.Velocity.normalized-move_to.normalized ).normalized*Time.fixedDeltaTime*MoveSpeed*4f );
			}

			// Speed is capped at 6 after the force is added.
			Rigidbody.velocity = Vector3.ClampMagnitude( Rigidbody.velocity , 6f );
		}

		bool ApplyHit(int source_id,HitSourceType source_type,Vector3 source,Vector3 direction,Vector3 point,int amount)
		{
			if( Health<=0f ){ return false; }
			var res = ApplyDamage( amount );
			if( !res ){ HitMarker.Hit(); return false; }
			OnDead();
			return true;
		}

		public override void OnDead()
		{
			PoolManager.Pool( "Explosion-01" , transform.position+DropPos, Quaternion.identity );

			base.OnDead();
		}
	}	
}
