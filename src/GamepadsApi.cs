/*
 * Keeps one GamepadsApi alive by destroying any later object that carries another, and caches the
 * ServerApi component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using SimpleJSON;

namespace Oblerio {
	public class GamepadsApi : MonoBehaviour {
		static GamepadsApi Instance;
		ServerApi api;
		void Awake() {
			if (Instance != null) {
				Destroy(gameObject);
				return;
			}
			Instance = this;
			api = GetComponent<ServerApi>();
		}
		public static void UploadMapping() {
		}
	}
}
