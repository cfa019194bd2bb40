/*
 * Shows a collect room's collected/total count and flashes its image on each pickup. Start finds
 * the room among the parents, hooks OnPickuped and writes the text once the total is non-zero.
 * Each pickup rewrites the text and, unless a flash is running, starts one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Oblerio {

	public class PointCounterCanvas : MonoBehaviour {

		private Text text;
		private Image image;

		private Coroutine coroutine;

		#region Setup

		public Color InitColor;

		public Color PickColor;

		public Color CompleteColor;

		#endregion Setup

		private IEnumerator Start() {
			var room = GetComponentInParent<CollectRoomBase>();
			text = GetComponentInChildren<Text>();
			image = GetComponentInChildren<Image>();
			room.OnPickuped += OnPickuped;
			image.color = InitColor;

			// Waits frame by frame until the room reports a total; if it stays zero, Start never
			// writes the text.
			while (room.PointCountTotal == 0) {
				yield return null;
			}
			update_text(room);

			yield return null;
		}

		private void OnPickuped(CollectRoomBase room) {
			update_text(room);
			// A pickup during a running flash only updates the text; the flash reads the counts
			// when it ends, so its final color still reflects that pickup.
			if (coroutine == null) {
				coroutine = StartCoroutine(update_color(room));
			}
		}

		private void update_text(CollectRoomBase room) {
			text.text = $"{room.PointCountCollected}/{room.PointCountTotal}";
		}

		private IEnumerator update_color(CollectRoomBase room) {
			image.color = PickColor;
			yield return new WaitForSeconds(0.17f);
			if (room.PointCountCollected == room.PointCountTotal) {
				image.color = CompleteColor;
			} else {
				image.color = InitColor;
			}
			coroutine = null;
		}

	}

}
