/*
 * Handles one destroyable pipe of a missile station. It follows the station's shoot dip through
 * Lerp and MoveToStart, using its own start position and the station's ShootAmplitude. Player
 * shots flash it and lower Health. At zero it spawns an explosion, notifies the station and
 * deactivates. Restore brings it back with the station's PipeBaseHealth.
 */
using UnityEngine;

namespace Oblerio
{
	public class MissileStation01Pipe : MonoBehaviour , IHitHandler {
		public GameObject ExplosionPrefab;
		public int Health = 5;
		private MissileStation01 station;
		private EnemyHitMarker hit_marker;
		private Vector3 shoot_start;
		private Vector3 shoot_end;

		void Awake()
		{
			station = GetComponentInParent<MissileStation01>();
			hit_marker = GetComponent<EnemyHitMarker>();

			shoot_start = transform.localPosition;
			// Needs a MissileStation01 among its parents at Awake, since it reads ShootAmplitude
			// here.
			shoot_end = transform.localPosition+Vector3.down*station.ShootAmplitude;
		}

		public void MoveToStart()
		{
			transform.localPosition = shoot_start;
		}

		public void Lerp(float factor)
		{
			transform.localPosition = Vector3.Lerp( shoot_start , shoot_end , factor );
		}

		public bool ApplyHit( int source_id , HitSourceType source_type , Vector3 source , Vector3 direction , Vector3 point , int amount )
		{
			// A destroyed pipe is disabled, so extra hits cannot report it to the station twice.
			if( !enabled ){ return false; }
			if( source_type == HitSourceType.PlayerShoot )
			{
				hit_marker.Hit();
				Health-=amount;
				// Only player shots do damage; every other source returns false untouched.
				if( Health<=0 )
				{
					PoolManager.Pool("Explosion-01",transform.position,Quaternion.identity);
					enabled = false;
					station.PipeDestroied();
					gameObject.SetActive(false);
					return true;
				}
			}
			
			return false;
		}

		public void Restore()
		{
			gameObject.SetActive(true);
			enabled = true;
			// Health is reset from the station, not from this component's own default of 5.
			Health = station.PipeBaseHealth;
		}
	}	
}
