/*
 * Shows a level or score message on a canvas that starts disabled and is parented in front of the
 * player camera once that camera spawns. The static ShowScore and ShowLevel find a
 * Roguelike1MissionStateCanvas in the scene and start a coroutine on it. The coroutine waits one
 * second, sets the text, grows the canvas from zero to full scale, holds it for two seconds,
 * shrinks it back, then clears the text and disables the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio {

	public class Roguelike1MissionStateCanvas : MonoBehaviour {

		public Canvas Canvas;
		public Image BackgroundImage;
		public Text LevelText;
		public Text ScoreText;
		public float AnimationSpeed;

		// Use this for initialization
		void Start () {
			Canvas.enabled = false;
			LevelText.text = string.Empty;
			ScoreText.text = string.Empty;

			CameraSpawn.OnCameraSpawn(OnCameraSpawn);
		}

		void OnCameraSpawn (PlayerCamera cam) {
			var localScale = transform.localScale;
			// With worldPositionStays false, the local values are kept, so the canvas is then
			// placed 10 units ahead along cam.Direction, unrotated, with the scale it had before.
			transform.SetParent(cam.Direction, false);
			transform.localPosition = Vector3.forward * 10f;
			transform.localRotation = Quaternion.identity;
			transform.localScale = localScale;
		}

		System.Collections.IEnumerator AnimateMessage (string message, Text text) {
			yield return new WaitForSeconds(1f);
			text.text = message;
			Canvas.enabled = true;
			transform.localScale = Vector3.zero;
			// Each scale phase lasts about 1 / AnimationSpeed seconds; for example, AnimationSpeed
			// 2 takes about half a second. With AnimationSpeed 0, i never grows and the loop keeps
			// running.
			for (float i = 0f; i < 1f; i += Time.deltaTime * AnimationSpeed) {
				transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, i);
				yield return null;
			}
			yield return new WaitForSeconds(2f);
			for (float i = 0f; i < 1f; i += Time.deltaTime * AnimationSpeed) {
				transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, i);
				yield return null;
			}

			text.text = string.Empty;
			Canvas.enabled = false;
		}

		public static void ShowScore (string message) {
			var canvas = FindObjectOfType<Roguelike1MissionStateCanvas>();
			canvas.StartCoroutine(canvas.AnimateMessage(message, canvas.ScoreText));
		}
		public static void ShowLevel (string message) {
			var canvas = FindObjectOfType<Roguelike1MissionStateCanvas>();
			canvas.StartCoroutine(canvas.AnimateMessage(message, canvas.LevelText));
		}

	}

}
