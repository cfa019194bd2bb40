/*
 * Runs a scripted survival level. Subclasses fill InitLevel with an auto-refilling enemy stream
 * and with packs keyed by picked-up point count. Start hooks those packs and one-off events to the
 * session's pickup event. Enemies come from the pool at random session spawn points, kept 30 units
 * from the local player and not reused back to back, and each destroyed enemy drops a point.
 * EnemyWave is a separate chainable builder: it spawns its enemies one per second at its own
 * points and reports when all are killed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblerio {

	public class Survive01Level : MonoBehaviour {

		protected Transform player;
		protected SurviveGameSession session;
		protected List<Enemy> spawned_enemies = new List<Enemy>();
		protected List<EnemyWave> waves = new List<EnemyWave>();
		/// <summary>
		/// Index of the last spawn point used, -1 before the first spawn, so spawn_one can avoid
		/// repeating it.
		/// </summary>
		int prev_spawn_point_num = -1;
		/// <summary>
		/// Holds one callback per point count; AddEvent ignores later callbacks for the same count.
		/// </summary>
		Dictionary<int, Action> events = new Dictionary<int, Action>();
		Dictionary<int, List<EnemyPack>> packs = new Dictionary<int, List<EnemyPack>>();

		/// <summary>
		/// Default point target of 100 when a subclass does not override it.
		/// </summary>
		[HideInInspector]
		public virtual int PointCountTotal {
			get {
				return 100;
			}
		}

		void Start () {
			session = FindObjectOfType<SurviveGameSession>();
			session.OnPointPickuped += SpawnEnemyPacks;
			session.OnPointPickuped += CallEvents;
			// InitLevel runs right after this; a point-0 pack spawns at once and reads
			// player.position, so the player must already be set by then.
			PlayerBodySpawn.OnLocalPlayerSpawn(OnLocalPlayerSpawn);
			InitLevel();
		}

		void OnLocalPlayerSpawn (LocalPlayer player) {
			this.player = player.transform;
		}

		protected virtual void InitLevel () {
		}

		/// <summary>
		/// Also runs for enemies started by AutoSpawnEnemyManager, because they are spawned through
		/// spawn_one.
		/// </summary>
		protected virtual void OnDestroyed (Enemy enemy) {
			enemy.Destroyed -= OnDestroyed;
			session.DropPoint(enemy.transform.position + enemy.DropPos);
			if (spawned_enemies.Contains(enemy)) {
				spawned_enemies.Remove(enemy);
			}
		}

		void OnDisable () {
			foreach(var enemy in spawned_enemies) {
				enemy.Destroyed -= OnDestroyed;
				enemy.Release();
			}
		}

		protected void spawn_pack (EnemyType type, int count) {
			for (int i = 0; i < count; i++) {
				spawn_one(type);
			}
		}

		/// <summary>
		/// Returns the pooled enemy so callers such as AutoSpawnEnemyManager can attach their own
		/// Destroyed handler.
		/// </summary>
		protected Enemy spawn_one (EnemyType type) {
			int point_num;
			Transform point;
			float distance;
			// A point near the player or used last is drawn again only while another one is neither; else it is taken.
			do {
				// Example: with points 0 to 3, point 2 used last and only point 1 within 30 units,
				// draws of 1 or 2 are rejected and 0 or 3 are kept. If every other point is near,
				// the first draw is kept, even a repeat.
				point_num = UnityEngine.Random.Range(0, session.EnemySpawnPoints.Length);
				point = session.EnemySpawnPoints[point_num];
				distance = Vector3.Distance(player.position, point.position);
			} while ((distance < 30f || point_num == prev_spawn_point_num)
				&& session.EnemySpawnPoints.Where((p, n) => n != prev_spawn_point_num).Any(p => Vector3.Distance(player.position, p.position) >= 30f));
			prev_spawn_point_num = point_num;
			// The enum name is the pool key; for example, EnemyType.Enemy03 pools Enemy03.
			var enemy = (Enemy)PoolManager.Pool(type.ToString(), point.position, Quaternion.identity);
			enemy.Destroyed += OnDestroyed;
			spawned_enemies.Add(enemy);
			return enemy;
		}
		
		protected void AddEvent (int point, Action callback) {
			if (!events.ContainsKey(point)) {
				events.Add(point, callback);
			}
		}

		void CallEvents () {
			if (events.ContainsKey(session.PointCountPickuped)) {
				var callback = events[session.PointCountPickuped];
				callback();
			}
		}

		/// <summary>
		/// Gives the manager this level's StartCoroutine and spawn_one, so its coroutines run on
		/// this MonoBehaviour and its enemies are tracked and drop points here too.
		/// </summary>
		protected void AutoSpawnEnemy (EnemyType type, float active_limit, float increase_rate) {
			new AutoSpawnEnemyManager {
				type = type,
				active_limit = active_limit,
				increase_rate = increase_rate,
				StartCoroutine = StartCoroutine,
				SpawnOne = spawn_one
			}.Start();
		}

		/// <summary>
		/// Point 0 spawns immediately instead of waiting for a pickup, so those enemies are created
		/// during InitLevel.
		/// </summary>
		protected void AddEnemyPack (int point, EnemyType type, int count) {
			if (point == 0) {
				spawn_pack(type, count);
			}
			else {
				if (!packs.ContainsKey(point)) {
					packs.Add(point, new List<EnemyPack>());
				}
				var point_packs = packs[point];
				point_packs.Add(new EnemyPack {
					Type = type,
					Count = count
				});
			}
		}

		/// <summary>
		/// Runs on each pickup and spawns only the packs stored for exactly the current point
		/// count; a count that is never reached spawns nothing.
		/// </summary>
		void SpawnEnemyPacks () {
			if (packs.ContainsKey(session.PointCountPickuped)) {
				var point_packs = packs[session.PointCountPickuped];
				foreach (var pack in point_packs) {
					spawn_pack(pack.Type, pack.Count);
				}
			}
		}

		/// <summary>
		/// Links the wave to this level's coroutine runner and keeps it in waves.
		/// </summary>
		EnemyWave AddWave () {
			var w = new EnemyWave();
			w.StartCoroutine = StartCoroutine;
			waves.Add(w);
			return w;
		}

		/// <summary>
		/// Keeps up to active_limit enemies of one type alive through the given delegates. The
		/// first fill waits 1, 4 or 8 seconds, depending on whether the limit is below 3, below 6,
		/// or higher. Each kill adds increase_rate / active_limit and starts a refill unless one is
		/// already pending.
		/// </summary>
		public class AutoSpawnEnemyManager {
			public EnemyType type;
			public float active_limit;
			public float increase_rate;
			public Func<IEnumerator, Coroutine> StartCoroutine;
			public Func<EnemyType, Enemy> SpawnOne;
			int active_count;
			Coroutine spawn_coroutine;
			WaitForSeconds wait1, wait2, wait3;

			public void Start () {
				wait1 = new WaitForSeconds(1f);
				wait2 = new WaitForSeconds(4f);
				wait3 = new WaitForSeconds(8f);
				spawn_coroutine = StartCoroutine(spawn());
			}

			IEnumerator spawn () {
				if (active_limit < 3) {
					yield return wait1;
				}
				else if (active_limit < 6) {
					yield return wait2;
				}
				else {
					yield return wait3;
				}
				while (active_count < (int)active_limit) {
					active_count++;
					var enemy = SpawnOne(type);
					enemy.Destroyed += OnDestroyed;
				}
				spawn_coroutine = null;
			}
			
			void OnDestroyed (Enemy enemy) {
				enemy.Destroyed -= OnDestroyed;
				active_count--;
				// Example: limit 3 with rate 0.5 becomes about 3.17, then 3.32, and passes 4 only
				// on the seventh kill, which is when a fourth enemy is allowed.
				active_limit += increase_rate / active_limit;
				// Kills that arrive while a refill is waiting only lower active_count; the pending
				// pass then fills up to the newest limit.
				if (spawn_coroutine == null) {
					spawn_coroutine = StartCoroutine(spawn());
				}
			}
		}

		public class EnemyPack {
			public EnemyType Type;
			public int Count;
		}

		public class EnemyWave {
			public Transform[] SpawnPoints;
			public Func<IEnumerator, Coroutine> StartCoroutine;
			public List<EnemyDesc> EnemyTypes = new List<EnemyDesc>();
			public List<EnemyDesc> TurretTypes = new List<EnemyDesc>();
			public List<EnemyDesc> MissileTypes = new List<EnemyDesc>();
			public int Health, Life;
			public event Action<EnemyWave> OnComplete;
			/// <summary>
			/// Total of enemies, turrets and missiles added; kills count it down, and reaching zero
			/// raises OnComplete.
			/// </summary>
			int count_to_kill;
			WaitForSeconds wait;
			List<Enemy> spawned_enemies;

			public EnemyWave () {
				wait = new WaitForSeconds(1f);
				spawned_enemies = new List<Enemy>();
			}

			/// <summary>
			/// Each Add method returns the wave so calls can be chained; for example, AddEnemy(a,
			/// 3).AddTurret(b, 1) expects 4 kills.
			/// </summary>
			public EnemyWave AddEnemy (EnemyType type, int count) {
				count_to_kill += count;
				EnemyTypes.Add(new EnemyDesc {
					Type = type,
					Count = count
				});
				return this;
			}

			public EnemyWave AddTurret (EnemyType type, int count) {
				count_to_kill += count;
				TurretTypes.Add(new EnemyDesc{
					Type = type,
					Count = count
				});
				return this;
			}

			public EnemyWave AddMissile (EnemyType type, int count) {
				count_to_kill += count;
				MissileTypes.Add(new EnemyDesc{
					Type = type,
					Count = count
				});
				return this;
			}

			public EnemyWave AddHealth (int health) {
				Health += health;
				return this;
			}

			public EnemyWave AddLife (int life) {
				Life += life;
				return this;
			}

			public class EnemyDesc {
				public EnemyType Type;
				public int Count;
			}

			public virtual void SpawnWave (int level) {
				StartCoroutine(spawn_wave(level));
			}
			
			/// <summary>
			/// Spawns enemies, then turrets, then missiles, one per second, at random wave points.
			/// Any enemy with a Rigidbody gets a force of 500 along the point's forward direction.
			/// </summary>
			protected virtual IEnumerator spawn_wave (int level) {
				foreach (var type in EnemyTypes.Concat(TurretTypes).Concat(MissileTypes)) {
					for (int i = 0; i < type.Count; i++) {
						var point = GetEnemyPoint();
						var enemy = (Enemy)PoolManager.Pool(type.Type.ToString(), point.position, Quaternion.identity);
						enemy.Destroyed += Enemy_Destroyed;
						spawned_enemies.Add(enemy);
						var rb = enemy.GetComponent<Rigidbody>();
						if (rb != null) {
							rb.AddForce(point.forward * 500f);
						}
						yield return wait;
					}
				}
			}

			protected void Enemy_Destroyed (Enemy enemy) {
				enemy.Destroyed -= Enemy_Destroyed;
				count_to_kill--;
				if (spawned_enemies.Contains(enemy)) {
					spawned_enemies.Remove(enemy);
				}
				Survive02ScoreCounter.NextKill();
				// Only an exact hit of zero fires OnComplete, so it fires once per wave when the
				// kills match the added counts.
				if (count_to_kill == 0 && OnComplete != null) {
					OnComplete(this);
				}
			}

			/// <summary>
			/// SpawnPoints must be assigned and non-empty before SpawnWave, or the indexing here
			/// throws.
			/// </summary>
			protected Transform GetEnemyPoint () {
				int num = UnityEngine.Random.Range(0, SpawnPoints.Length);
				return SpawnPoints[num];
			}

			/// <summary>
			/// Unhooks and releases the enemies still alive and empties the list; count_to_kill
			/// keeps its value.
			/// </summary>
			public void Release () {
				foreach (var enemy in spawned_enemies) {
					enemy.Destroyed -= Enemy_Destroyed;
					enemy.Release();
				}
				spawned_enemies.Clear();
			}
		}
	}

}
