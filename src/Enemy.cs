/*
 * Pooled enemy base class. Each activation refills Health from BaseHealth and asks the scene's
 * PlayerBodySpawn to hand over the spawned player. ApplyDamage reports the killing blow. OnDead
 * notifies Destroyed listeners once, broadcasts "enemy.death" on the EventBus and releases the
 * enemy to the pool, where the player and listeners are cleared.
 */
using System;

using UnityEngine;

namespace Oblerio
{
	public class Enemy : PoolItem
	{
		[HideInInspector]
		public float Health;
		public float BaseHealth;
		public bool UseInCombo = true;
		public EnemyType EnemyType; 
		public Vector3 DropPos;
		public Transform AimSource;

		public event Action<Enemy> Destroyed;
		
		protected Player player;
		protected EnemyHitMarker HitMarker;
		
		protected virtual void Start () {
			HitMarker = GetComponent<EnemyHitMarker>();
			if(AimSource == null) {
				AimSource = transform;
			}
		}

		public override void Activate () {
			base.Activate();
			Health = BaseHealth;
			FindObjectOfType<PlayerBodySpawn>().OnSpawn(OnPlayerSpawned);
		}

		public override void Release () {
			base.Release();
			player = null;
			Destroyed = null;
		}

		protected virtual void OnPlayerSpawned (Player player) {
			this.player = player;
		}

		/// <summary>
		/// Returns true only for the hit that takes Health from above 0 to 0 or below, and clamps
		/// Health to 0; e.g. Health 3 and amount 5 give Health 0 and true, and every later call
		/// returns false.
		/// </summary>
		protected bool ApplyDamage (float amount) {
			if(Health <= 0) return false;

			Health -= amount;
			if(Health > 0) return false;
			if(Health < 0) Health = 0;

			return true;
		}

		public virtual void OnDead () {
			if(Destroyed != null) {
				Destroyed(this);
				Destroyed = null;
			}

			EventBus.Trigger("enemy.death", this);
			Release();
		}
	}

	
}
