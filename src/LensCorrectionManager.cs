/*
 * Persistent singleton that works on mobile only. After each scene load it measures the average
 * frame rate over updateInterval seconds and logs it to analytics. Once the average drops below
 * 35, it turns off Cardboard lens distortion correction and keeps it off after later loads. Extra
 * instances destroy themselves; off mobile the component is disabled, so Update never runs.
 */
using UnityEngine;

namespace Oblerio
{
	public class LensCorrectionManager : MonoBehaviour 
	{
		public static LensCorrectionManager Instance;

		[HideInInspector]
		public float fps;
		public float updateInterval = 1.0F;
		
		bool disabled;
		
		float accum = 0F;
		float frames = 0;
		float timeleft;
		
		void Awake () {
			if(Instance != null) {
				Destroy(gameObject);
				return;
			}
			
			Instance = this;
			DontDestroyOnLoad(gameObject);

			if(Application.isMobilePlatform) {
				// Invoke starts the first measurement one second after startup.
				Invoke("OnLevelWasLoaded", 1f);
			} else {
				enabled = false;
			}
		}		

		void Update()
		{
			if(timeleft > 0f) {
			    timeleft -= Time.deltaTime;
			    // Sums timeScale/deltaTime each frame, and fps is the mean; e.g. frames of 0.02 s
			    // and 0.04 s at scale 1 give (50+25)/2 = 37.5.
			    accum += Time.timeScale/Time.deltaTime;
			    ++frames;
			 
			    if(timeleft <= 0.0)
			    {
			        fps = accum/frames;
			        accum = 0.0f;
			        frames = 0;

			        AnalyticsApi.LogEvent(gameObject.name, disabled ? "fps.disabled" : "fps.enabled",
			                              "fps", fps.ToString(),
			                              "device", SystemInfo.deviceModel);
			        
			        if(fps < 35f) {
			        	disabled = true;
			        	DisableDistortion();
			        }
			    }
			}
		}

		void OnLevelWasLoaded() {
			if(disabled) {
				DisableDistortion();
			} else {
				timeleft = updateInterval;
			}
		}

		/// <summary>
		/// Retries every second until the Cardboard SDK exists; CancelInvoke keeps at most one
		/// retry pending.
		/// </summary>
		void DisableDistortion () {
			if(Cardboard.SDK != null) {
				CancelInvoke("DisableDistortion");
				Cardboard.SDK.DistortionCorrection = Cardboard.DistortionCorrectionMethod.None;
			} else {
				CancelInvoke("DisableDistortion");
				Invoke("DisableDistortion", 1f);
			}
		}
	}
}
