/*
 * Runs one practice wave at a time. Spawn hides the selection canvas and starts a coroutine that
 * takes Count enemies of the chosen type from the pool, placing them half a second apart and
 * cycling through SpawnPoints. Each enemy's Destroyed event lowers the count of enemies still to
 * kill. When that count reaches zero, the wave's player death count and elapsed time are logged,
 * and one second later the canvas returns and another wave can start. Player deaths are counted
 * from the session's local-player-dead event.
 */
using Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio {

	public abstract class EnemyGalleryButton : MonoBehaviour, IHitHandler {

		public bool IsDefault;

		[HideInInspector]
		public Image Background;

		protected EnemyGallerySpawner Spawner;

		protected virtual void Start() {
			Spawner = GetComponentInParent<EnemyGallerySpawner>();
			Background = GetComponent<Image>();
		}

		public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount) {
			OnClick();
			return false;
		}

		protected abstract void OnClick();

	}

	public class EnemyGalleryCountButton : EnemyGalleryButton {

		public int Count;

		private EnemyGalleryCountButton[] buttons;

		protected override void Start() {
			base.Start();
			buttons = FindObjectsOfType<EnemyGalleryCountButton>();
			if (IsDefault) {
				Spawner.Count = Count;
				foreach (var button in buttons)
					if (button.Spawner != null) button.OnCountChange(); // the buttons started before this one
			}
			OnCountChange();
		}

		private void OnCountChange() {
			if (Count == Spawner.Count) {
				Background.color = Spawner.ActiveColor;
			} else {
				Background.color = Spawner.InactiveColor;
			}
		}

		protected override void OnClick() {
			if (Spawner.IsEnabled) {
				Spawner.Count = Count;
				foreach(var button in buttons) {
					button.OnCountChange();
				}
			}
		}

	}

	public class EnemyGalleryStartButton : EnemyGalleryButton {

		private bool is_enabled = true;

		protected override void OnClick() {
			if (is_enabled && Spawner.IsEnabled) {
				is_enabled = false;
				StartCoroutine(Spawn());
			}
		}

		private IEnumerator Spawn() {
			Background.color = Spawner.ActiveColor;
			yield return new WaitForSeconds(0.5f);
			Spawner.Spawn();
			yield return null;
			is_enabled = true;
			Background.color = Spawner.InactiveColor;
		}

	}

	public class EnemyGalleryGameSession : GameSession	{ }

	public class EnemyGalleryCountPanel : MonoBehaviour {
		
		private void Start() {}

	}

	public class EnemyGalleryTypePanel : MonoBehaviour {

		private void Start() {}

	}

}

namespace Oblerio
{
    public class EnemyGallerySpawner : MonoBehaviour
    {
        public Color ActiveColor;
        public Color InactiveColor;
        
        public Transform[] SpawnPoints;
        
        private Canvas canvas;
        public EnemyType EnemyType;
        public int Count;
        /// <summary>
        /// False while a wave runs; Spawn and the type buttons ignore input while it is false.
        /// </summary>
        [HideInInspector]
        public bool IsEnabled = true;
        private int enemy_to_kill;
        private float start_time;
        private int death_count;
        
        private List<Enemy> spawned_enemies = new List<Enemy>();

        public event Action OnTypeChange;
        public event Action OnCountChange;

        private void Start()
        {
            canvas = GetComponent<Canvas>();
            FindObjectOfType<GameSession>().OnLocalPlayerDead += OnLocalPlayerDead;
        }

        private void OnLocalPlayerDead(LocalPlayer player)
        {
            death_count++;
        }

        public void Spawn()
        {
            if (IsEnabled)
            {
                IsEnabled = false;
                StartCoroutine(spawn());    
            }
        }

        private IEnumerator spawn()
        {
            death_count = 0;
            start_time = Time.time;
            // Set to Count before any enemy exists, so the wave completes only when all Count
            // enemies are gone, not when the first spawned ones die.
            enemy_to_kill = Count;
            canvas.enabled = false;
            int spawn_point_index = 0;
            AnalyticsApi.LogEvent(gameObject.name, "enemy.gallery.start", "type", EnemyType.ToString(), "count", Count.ToString());
            for (int i = 0; i < Count; i++)
            {
                Transform point = SpawnPoints[spawn_point_index];
                spawn_point_index++;
                if (spawn_point_index == SpawnPoints.Length)
                {
                    spawn_point_index = 0;
                }
                // The pool key is the enemy type's name.
                Enemy enemy = (Enemy)PoolManager.Pool(EnemyType.ToString(), point.position, point.rotation);
                spawned_enemies.Add(enemy);
                enemy.Destroyed += Enemy_Destroyed;
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void Enemy_Destroyed(Enemy enemy)
        {
            enemy_to_kill--;
            // Removing the handler means a later Destroyed from this pooled instance no longer
            // reaches this wave's counter.
            enemy.Destroyed -= Enemy_Destroyed;
            if (spawned_enemies.Contains(enemy))
            {
                spawned_enemies.Remove(enemy);
            }

            if (enemy_to_kill == 0)
            {
                StartCoroutine(Complete());
            }
        }

        private IEnumerator Complete()
        {
            AnalyticsApi.LogEvent(gameObject.name, "enemy.gallery.complete",
                "type", EnemyType.ToString(), "count", Count.ToString(),
                "death", death_count.ToString(), "time", (Time.time - start_time).ToString());
            yield return new WaitForSeconds(1);
            canvas.enabled = true;
            IsEnabled = true;
        }
    }
}
