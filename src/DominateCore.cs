/*
 * The shootable core of a DominateRoom. Player shots take its health, which starts at the room's
 * CoreSettings.Health; after ShieldRestoreTimeout seconds without a hit the health fills up again.
 * At zero health the core hides its object and raises OnDestroyed (the room is captured); Restore
 * shows it again at full health.
 */
using UnityEngine;


namespace Oblerio
{
	public class DominateCore : MonoBehaviour, IHitHandler
	{
		public event System.Action<DominateCore> OnDestroyed;

		private DominateRoom room;
		private float health;

		// ------------------------------------------------------------------------
		// Start
		// ------------------------------------------------------------------------
		void Start()
		{
			room = GetComponentInParent<DominateRoom>();
			health = room.CoreSettings.Health;
		}

		// ------------------------------------------------------------------------
		// ApplyHit
		// ------------------------------------------------------------------------
		public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			if (source_type != HitSourceType.PlayerShoot || health <= 0) return false;

			health -= amount;
			CancelInvoke("RestoreShield");
			if (health > 0)
			{
				Invoke("RestoreShield", room.CoreSettings.ShieldRestoreTimeout);
				return false;
			}

			gameObject.SetActive(false);
			if (OnDestroyed != null) OnDestroyed(this);
			return true;
		}

		// ------------------------------------------------------------------------
		// RestoreShield
		// ------------------------------------------------------------------------
		void RestoreShield()
		{
			health = room.CoreSettings.Health;
		}

		// ------------------------------------------------------------------------
		// Restore
		// ------------------------------------------------------------------------
		public void Restore()
		{
			RestoreShield();
			gameObject.SetActive(true);
		}
	} // class DominateCore
} // namespace Oblerio
