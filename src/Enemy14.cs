/*
 * Runs a jumping enemy that hops toward the player, opens its child shields in mid-air and fires
 * five raycast shots with visible traces. It then closes the shields and waits to land before the
 * next hop. Activate starts JumpCoroutine, which drives the whole cycle. OnCollisionStay sets
 * ready_to_jump on touching a near-flat surface, and that releases the coroutine's landing wait.
 * Update eases a target point toward the player and turns RotationPivot toward it, faster while
 * fast_rotation is set. Hits arrive through HitHandlerProxy, and lethal damage ends in OnDead,
 * which spawns an explosion.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class Enemy14 : Enemy {
		private Coroutine coroutine;
		private Rigidbody rigidbody;
		private SphereCollider collider;
		private Jumper01Shield[] shields;
		public float JumpForce;
		private Vector3 target_pos = Vector3.zero;
		public float RotationSpeedMin=10f;
		public float RotationSpeedMax=50f;
		private bool fast_rotation=true;
		public Transform RotationPivot;
		public HitHandlerProxy HitHandler;

		public LineRenderer[] BulletTraces;
		public Transform[] AimSources;
		public AudioSource[] ShootAudioSources;

		protected override void Start() 
		{
			collider = GetComponent<SphereCollider>();
			shields = GetComponentsInChildren<Jumper01Shield>();
			rigidbody = GetComponent<Rigidbody>();

			// The handler is subscribed before base.Start runs.
			HitHandler.OnHit+=ApplyHit;

			base.Start();
		}

		bool ApplyHit(int source_id,HitSourceType source_type,Vector3 source,Vector3 direction,Vector3 point,int amount )
		{
			if( Health<=0f ){ return false; }
			var res = ApplyDamage( amount );
			// ApplyDamage returning false means the enemy survived, so only the hit flash is
			// shown.
			if( !res ){ HitMarker.Hit(); return false; }
			OnDead();
			return true;
		}

		public override void Activate()
		{
			base.Activate();
			coroutine = StartCoroutine( JumpCoroutine() ); 
		}

		void Update()
		{
			if( player==null ){ return; }

			// The factor decides how much of the remaining gap is closed each frame; at 60 frames
			// per second it is about 0.117 with fast_rotation and 0.033 without, so aim lags more
			// while the shields are open.
			target_pos = Vector3.Lerp( target_pos , player.EnemyTarget.position , Time.deltaTime*( fast_rotation ? 7f : 2f ) );

			var diff = target_pos-AimSource.position;

			var rot = Quaternion.LookRotation( diff );
			RotationPivot.rotation = Quaternion.Lerp( RotationPivot.rotation , rot , Time.deltaTime*RotationSpeedMax );
		}

		/// <summary>
		/// Cleared at every jump and set again by OnCollisionStay, so each hop waits for a fresh
		/// ground contact.
		/// </summary>
		bool ready_to_jump = true;
		IEnumerator JumpCoroutine()
		{
			yield return new WaitForSeconds( Random.Range(1f,3.1f) );

			var wait_01 = new WaitForSeconds(.1f);
			// The random half-second is picked once per coroutine run, so all five waits in every
			// cycle use the same value.
			var wait_05 = new WaitForSeconds(Random.Range(.45f,.55f));
			var wait_10 = new WaitForSeconds(1f);
			
			while( player==null ){ yield return wait_01; }

			while( enabled )
			{
				var dir = player.transform.position-transform.position;
				// Adding a unit up vector to the flat direction gives roughly a 45 degree launch;
				// a player straight ahead along x gives (1,1,0).
				dir = dir.normalized+Vector3.up;
				// Zeroing velocity first makes every jump the same impulse regardless of leftover
				// motion.
				rigidbody.velocity = Vector3.zero;
				rigidbody.AddForce( dir*JumpForce , ForceMode.Impulse );
				SoundManager.Play("Gun05",transform.position);
				ready_to_jump = false;

				yield return wait_05;
				Open();
				fast_rotation = false;
				yield return wait_05;

				StartCoroutine(Shoot());
				yield return wait_05;
				Close();
				yield return wait_05;
				fast_rotation = true;
				yield return wait_05;

				// Holds the loop until a landing contact sets ready_to_jump.
				while( !ready_to_jump )
				{
					yield return wait_01;
				}

				rigidbody.velocity = Vector3.zero;
			}
		}

		IEnumerator Shoot()
		{
			var wait1 = new WaitForSeconds(.03f);
			var wait2 = new WaitForSeconds(.1f);

			// Each of the five shots uses its own index into AimSources and BulletTraces, so both
			// need at least five entries.
			for(int i = 0 ; i<5 ; ++i)
			{
				// The integer Random.Range excludes 5, so the index is 0 to 4 and at least five
				// audio sources are needed.
				ShootAudioSources[ Random.Range(0,5)].Play();

				var shoot_source = AimSources[i].position;
				var direction = AimSources[i].forward;
				// Each axis is jittered by up to 0.05 to spread the volley.
				var dir = direction + new Vector3( Random.Range(-.05f,.05f) , Random.Range(-.05f,.05f) , Random.Range(-.05f,.05f) );

				RaycastHit hit_info;
				var is_hit = Physics.Raycast( shoot_source , dir , out hit_info, 1000f , GameConfig.Data.ShootLayerMask );

				var trace = BulletTraces[i];

				trace.SetPosition( 0 , shoot_source );
				trace.enabled = true;

				if( !is_hit )
				{
					// A miss still draws a 100-unit trace along the shot direction.
					trace.SetPosition(1 , shoot_source+dir*100f );
				}
				else
				{
					trace.SetPosition(1 , hit_info.point );
					CreateHit( hit_info.point , hit_info.normal );
					var hitHandlers = hit_info.collider.GetComponents<IHitHandler>();
					foreach(var hit_handler in hitHandlers)
					{
						// Every IHitHandler on the hit collider receives 1 damage tagged as an
						// enemy shot.
						hit_handler.ApplyHit( GetInstanceID() , HitSourceType.EnemyShoot , shoot_source , RotationPivot.forward , hit_info.point , 1 );
					}
				}
				// The trace stays visible for about 0.03 seconds, then the gap before the next
				// shot is 0.1 seconds.
				yield return wait1;
				trace.enabled = false;
				yield return wait2;
			}
		}

		protected void CreateHit( Vector3 pos , Vector3 normal )
		{
			// The effect is placed a tenth of a unit off the surface along its normal.
			var hit = PoolManager.Pool( "BulletHitFX" , pos+normal/10f , Quaternion.LookRotation(normal) );
		}

		private void Open()
		{
			for(int i=0;i<shields.Length;++i)
			{
				shields[i].Open();
			}
		}

		private void Close()
		{
			for(int i=0;i<shields.Length;++i)
			{
				shields[i].Close();
			}
		}

		/// <summary>
		/// Snaps the shields shut and stops motion before the base release.
		/// </summary>
		public override void Release()
		{
			for(int i=0;i<shields.Length;++i)
			{
				shields[i].CloseNow();
			}

			rigidbody.velocity = Vector3.zero;

			base.Release();
		}

		public override void OnDead()
		{
			PoolManager.Pool("Explosion2",transform.position+DropPos,Quaternion.identity);

			base.OnDead();
		}

		void OnCollisionStay(Collision collisionInfo)
		{
			for(int i=0;i<collisionInfo.contacts.Length;++i)
			{
				var contact = collisionInfo.contacts[i];
				// Only a contact within 5 degrees of straight up counts as landing, so wall
				// contacts do not re-arm the jump.
				if( Vector3.Angle( contact.normal , Vector3.up )<5f )
				{
					ready_to_jump = true;
					break;
				}
			}
		}
	}	
}
