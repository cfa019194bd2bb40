/*
 * Ammo spawner tied to the parent DominateRoom. It spawns only while the room is captured unless
 * SpawnNonCaptured is set, spawns at capture when SpawnOnCapture is set, and releases its pickup
 * when the room is restored.
 */
using UnityEngine;


namespace Oblerio
{
	public class DominateAmmoSpawner : AmmoPickupSpawnerOnEmpty
	{
		private DominateRoom room;

		public bool SpawnNonCaptured = false;
		public bool SpawnOnCapture = true;

		// ------------------------------------------------------------------------
		// Awake
		// ------------------------------------------------------------------------
		protected override void Awake()
		{
			base.Awake();

			// A DominateRoom must exist in a parent, or the subscriptions below throw.
			room = GetComponentInParent<DominateRoom>();
			room.OnCaptured += Room_OnCaptured;
			room.OnRestored += Room_OnRestored;
		}

		// ------------------------------------------------------------------------
		// Room_OnCaptured
		// ------------------------------------------------------------------------
		void Room_OnCaptured(DominateRoom room)
		{
			if(SpawnOnCapture == true)
			{
				Spawn();
			}
		}

		// ------------------------------------------------------------------------
		// Room_OnRestored
		// ------------------------------------------------------------------------
		void Room_OnRestored(DominateRoom room)
		{
			ReleasePickup();
		}

		// ------------------------------------------------------------------------
		// Spawn
		// ------------------------------------------------------------------------
		public override void Spawn()
		{
			// Because Spawn is overridden, every call to it, from the room events or from anywhere
			// else, passes this check.
			if (room.IsCaptured == true || SpawnNonCaptured == true)
			{
				base.Spawn();
			}
		}
	} // class DominateAmmoSpawner
} // namespace Oblerio
