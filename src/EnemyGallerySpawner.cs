using Helpers;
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
