/*
 * Tracks a room's core. Destroying the core marks the room captured, raises OnCaptured and rewards
 * the player, while Restore clears the capture and rebuilds the core. Awake must find a
 * DominateCore child, and the capture reward needs both a RespawnSequence and a PlayerHealth in
 * the scene.
 */
using UnityEngine;


namespace Oblerio
{
	public class DominateRoom : MonoBehaviour
	{
		public CoreSettingsClass CoreSettings;

		[HideInInspector]
		public DominateCore Core;

		[HideInInspector]
		public DominateRoom PrevRoom;

		[HideInInspector]
		public bool IsCaptured;

		[HideInInspector]
		public DominateEnemySpawner[] EnemySpawners;

		public event System.Action<DominateRoom>		OnCaptured;
		public event System.Action<DominateRoom> OnRestored;



		// ------------------------------------------------------------------------
		// awake
		// ------------------------------------------------------------------------
		protected virtual void Awake()
		{
			Core = GetComponentInChildren<DominateCore>();
			Core.OnDestroyed += OnCoreDestroyed;

			EnemySpawners = GetComponentsInChildren<DominateEnemySpawner>();
			Debug.Log("[EnemySpawners] " + gameObject.name + ": " + EnemySpawners.Length);
		}

		// ------------------------------------------------------------------------
		// OnCoreDestroyed
		// ------------------------------------------------------------------------
		protected virtual void OnCoreDestroyed(DominateCore core)
		{
			IsCaptured = true;
			if(OnCaptured != null) OnCaptured(this);

			RespawnSequence respawn = FindObjectOfType<RespawnSequence>();
			// Each capture adds to the respawn health for good, so two captures with
			// IncreasePlayerMaxHealth 10 raise it by 20.
			respawn.RestoreHealth += CoreSettings.IncreasePlayerMaxHealth;

			PlayerHealth health = FindObjectOfType<PlayerHealth>();
			// AddPlayerHealth is granted right away, separately from the respawn increase.
			health.AddHealth(CoreSettings.AddPlayerHealth);
		}

		// ------------------------------------------------------------------------
		// Restore
		// ------------------------------------------------------------------------
		public virtual void Restore()
		{
			IsCaptured = false;
			// Restoring does not take back the health rewards granted at capture.
			Core.Restore();
			if (OnRestored != null) OnRestored(this);
		}

		// ------------------------------------------------------------------------
		// CoreSettingsClass
		// ------------------------------------------------------------------------
		[System.Serializable]
		public class CoreSettingsClass
		{
			// Core
			public float	Health;
			/// <summary>
			/// Health and ShieldRestoreTimeout are not read in this class.
			/// </summary>
			public float	ShieldRestoreTimeout;

			// restore
			public int		IncreasePlayerMaxHealth;
			public int		AddPlayerHealth;
		}
	} // class DominateRoom
} // namespace Oblerio
