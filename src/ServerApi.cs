/*
 * Posts queued JSON requests to the game server one at a time and in order, retrying each every
 * five seconds until it succeeds. The first instance becomes the static Instance and survives
 * scene loads. AddRequest enqueues a request and starts the single sender coroutine, which clears
 * its handle once the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

namespace Oblerio {
	[DisallowMultipleComponent]
	public class ServerApi : MonoBehaviour {
		public static ServerApi Instance;
		bool no_connection = false;
		public Queue<JSONClass> request_quene;
		Coroutine coroutine;
		WaitForSeconds request_retry_wait;
		AnalyticsApi analytics;
		public string ApiPath = "https://game-api.example/api/1";
		/// <summary>
		/// A random GUID is created on first run and kept in PlayerPrefs, so every request from one
		/// install carries the same id.
		/// </summary>
		string install_key = string.Empty;
		bool dev; 
		void Awake() {
			if (Instance != null) {
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			Instance = this;
			request_quene = new Queue<JSONClass>();
			request_retry_wait = new WaitForSeconds(5);
			analytics = GetComponent<AnalyticsApi>();
			read_install_key();
		}
		void read_install_key() {
			install_key = PlayerPrefs.GetString("app.install.key");
			if (string.IsNullOrEmpty(install_key)) {
				install_key = System.Guid.NewGuid().ToString();
				PlayerPrefs.SetString("app.install.key", install_key);
				PlayerPrefs.Save();
			}
		}
		public void AddRequest(JSONClass req) {
			request_quene.Enqueue(req);
			// A disabled component queues without sending; the queue drains on the next AddRequest
			// made while enabled.
			if (Instance.coroutine == null && enabled) {
				Instance.coroutine = Instance.StartCoroutine(Instance.send_requests());
			}
		}
		IEnumerator send_requests() {
			// Yielding first returns control to StartCoroutine, so AddRequest stores the handle
			// before this body can reset it to null.
			yield return null;
			while (request_quene.Count > 0) {
				JSONClass req = request_quene.Dequeue();
				WWWForm form = new WWWForm();
				form.AddField("env", dev ? "dev" : "prod");
				form.AddField("type", PlatformInfo.BuildType.ToString());
				form.AddField("platform", Application.platform.ToString());
				form.AddField("bundle", Application.bundleIdentifier);
				form.AddField("install", install_key);
				form.AddField("version", GameConfig.Data.Version);
				form.AddField("data", req["data"].ToString());
				WWW www = new WWW(req["url"].Value, form);
				yield return www;
				// A failing request is resent with the same form until it succeeds, holding back
				// every request queued behind it.
				while (!string.IsNullOrEmpty(www.error)) {
					www.Dispose();
					yield return request_retry_wait;
					www = new WWW(req["url"].Value, form);
					yield return www;
				}
				www.Dispose();
			}
			coroutine = null;
		}
	}
}
