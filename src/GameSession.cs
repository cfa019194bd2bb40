/*
 * Abstract session hub for a scene. Awake gets or adds each helper on the same object: spawn
 * state, spawn position, respawn, completion, game over, timer, and skills, which falls back to
 * EmptySkillsManager. It also registers for the local player's spawn. On spawn it keeps the
 * player, subscribes to its death and applies the starting state. Each death raises
 * OnLocalPlayerDead, shows the pooled death effect above the player and starts the respawn
 * sequence; Complete runs the completion sequence once.
 */
using System.Collections.Generic;

using UnityEngine;
using System;

namespace Oblerio
{
	public abstract class GameSession : NetworkComponent
	{
		public Dictionary<int, int> DeathCounts = new Dictionary<int, int>();
		public Dictionary<int, int> KillCounts = new Dictionary<int, int>();
		[HideInInspector]
		public PlayerSpawnStateManager StateManager;
		[HideInInspector]
		public PlayerSpawnPositionManager SpawnManager;
		[HideInInspector]
		public RespawnSequence RespawnSequence;
		[HideInInspector]
		public GameOverSequence GameOverSequence;
		[HideInInspector]
		public CompleteSequence CompleteSequence;
		public MissionTimer Timer;
		[HideInInspector]
		public SkillsManager Skills;
		public int HealthFromPointPickups = 3;

		public string PlayerDeathPrefabName = "Explosion-01";

		bool is_completed;
		[HideInInspector]
		public LocalPlayer Player;

		public event Action<LocalPlayer> OnLocalPlayerDead;

		protected override void Awake ()
		{
			base.Awake();
			// Registers with the scene's PlayerBodySpawn; with no spawner present the callback is
			// never stored.
			PlayerBodySpawn.OnLocalPlayerSpawn(OnPlayerBodySpawn);
			StateManager = GetComponent<PlayerSpawnStateManager>() ?? gameObject.AddComponent<PlayerSpawnStateManager>();
			SpawnManager = GetComponent<PlayerSpawnPositionManager>() ?? gameObject.AddComponent<PlayerSpawnPositionManager>();
			RespawnSequence = GetComponent<RespawnSequence>() ?? gameObject.AddComponent<RespawnSequence>();
			CompleteSequence = GetComponent<CompleteSequence>() ?? gameObject.AddComponent<CompleteSequence>();
			GameOverSequence = GetComponent<GameOverSequence>() ?? gameObject.AddComponent<GameOverSequence>();
			Timer = GetComponent<MissionTimer>() ?? gameObject.AddComponent<MissionTimer>();
			Skills = GetComponent<SkillsManager>() ?? gameObject.AddComponent<EmptySkillsManager>();
		}

		protected virtual void OnPlayerBodySpawn (LocalPlayer player)
		{
			Player = player;
			Player.Health.OnPlayerDead += OnPlayerDead;
			StateManager.InitState(player);
		}

		protected virtual void LocalPlayerDead (LocalPlayer player) {
			if(OnLocalPlayerDead != null) OnLocalPlayerDead(player);
		}
		
		protected virtual void OnPlayerDead (LocalPlayer player, int source_id)
		{
			LocalPlayerDead(player);
			InstantiatePlayerDeathPrefab(player.transform.position + Vector3.up, player.transform.rotation);
			RespawnSequence.Exec(player, 0f);
		}

		/// <summary>
		/// Takes the named effect from the pool and activates it at the given pose; an empty or
		/// null name skips the effect.
		/// </summary>
		public void InstantiatePlayerDeathPrefab (Vector3 pos, Quaternion rot) {
			if(!string.IsNullOrEmpty(PlayerDeathPrefabName)) {
				var playerDeathPrefab = PoolManager.Pool(PlayerDeathPrefabName);
				playerDeathPrefab.Activate(pos, rot);
			}
		}

		/// <summary>
		/// The flag turns repeat calls into no-ops, so OnComplete and the completion scene change
		/// happen once per session.
		/// </summary>
		public void Complete () {
			if(is_completed) return;
			is_completed = true;

			OnComplete();
		}

		protected virtual void OnComplete () {
			CompleteSequence.Exec();
		}
	}
}
