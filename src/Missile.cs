/*
 * Runs a pooled homing missile that flies forward at constant speed, turns toward the player's
 * target point at a limited rate and explodes on any collision. The player reference comes from a
 * PlayerBodySpawn callback registered in Start. Each Activate turns the collider off for half a
 * second after launch. Explode instantiates the explosion, destroys it after 1.2 seconds and
 * destroys the missile object.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class Missile : PoolItem {
		private Player player;
		private Rigidbody rb;
		private Collider collider;
		public GameObject ExplosionPrefab;
		public float RotateSpeed=1f;
		public float MoveSpeed=1f;
		public float RollSpeed=1f;

		void Start()
		{
			rb = GetComponent<Rigidbody>();
			FindObjectOfType<PlayerBodySpawn>().OnSpawn(OnPlayerSpawn);
		}

		public override void Activate ()
		{
			base.Activate ();
			StartCoroutine( Launch() );
		}

		IEnumerator Launch()
		{
			// The collider is fetched lazily here because Activate may run before Start.
			if( collider==null ){ collider = GetComponent<Collider>(); }
			collider.enabled = false;
			yield return new WaitForSeconds(.5f);
			collider.enabled = true;
		}

		void OnPlayerSpawn(Player player)
		{
			this.player = player;
		}

		public void Explode()
		{
			var expl = Instantiate( ExplosionPrefab ,transform.position,Quaternion.identity);
			Destroy(expl,1.2f);
			enabled = false;
			Destroy(gameObject);
		}

		void FixedUpdate()
		{
			// Movement always follows the current facing, so homing comes entirely from the
			// rotation set in Update.
			rb.MovePosition( transform.position + transform.forward * MoveSpeed*Time.fixedDeltaTime );
		}

		void Update()
		{
			if( player==null ){ return; }

			var pos = transform.position;
			var target_pos = player.EnemyTarget.position;
			// RotateSpeed is in degrees per second, which sets how tight a turn the missile can
			// make.
			transform.rotation = Quaternion.RotateTowards( transform.rotation , Quaternion.LookRotation( target_pos-pos ) , RotateSpeed*Time.deltaTime );
		}

		void OnCollisionEnter(Collision collision)
		{
			Explode();
		}
	}	
}
