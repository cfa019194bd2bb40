/*
 * On player entry, waits for an optional delay, then samples frame rate for one second and logs
 * the average as an analytics event, together with the device model and the lens-correction state.
 * Only one sampling runs at a time. With Once set, the component disables itself afterwards and
 * later entries are ignored.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class PerformanceLogTrigger : MonoBehaviour
	{
		public float Delay;
		public bool Once = true;

		private float accum = 0;
		private float frames = 0;
		private float timeleft;
		private Coroutine coroutine;

		void OnTriggerEnter(Collider other)
		{
			// A LensCorrectionManager instance is required because its enabled state is part of
			// the logged event.
			if (!enabled || !other.CompareTag("Player") || coroutine != null || LensCorrectionManager.Instance == null)
				return;

			coroutine = StartCoroutine(log());
		}

		IEnumerator log()
		{
			if (Delay > 0)
				yield return new WaitForSeconds(Delay);

			timeleft = 1.0f;
			accum = 0;
			frames = 0;

			while (timeleft > 0.0f)
			{
				yield return null;
				timeleft -= Time.deltaTime;
				// Adds each frame's rate, scaled by timeScale; dividing by the frame count gives
				// the mean, so 60 frames of 1/60 s average 60.
				accum += Time.timeScale / Time.deltaTime;
				++frames;
			}

			AnalyticsApi.LogEvent(gameObject.name, "fps.trigger",
					"fps", (accum / frames).ToString(),
					"device", SystemInfo.deviceModel, 
					"lens", LensCorrectionManager.Instance.enabled.ToString());

			coroutine = null;

			if (Once)
				enabled = false;
		}
	}
}
