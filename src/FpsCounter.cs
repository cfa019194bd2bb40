/*
 * Averages the frame rate over windows of UpdateInterval real seconds and shows the result on the
 * assigned Text. The value is also published in the static FPS field, and the object survives
 * scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class FpsCounter : MonoBehaviour
	{
		public Text Text;
		public float UpdateInterval = 1f;

		float accum = 0;
		float frames = 0;
		float timeleft;

		public static float FPS = 0;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);

			timeleft = UpdateInterval;
		}

		void Update()
		{
			timeleft -= Time.unscaledDeltaTime;
			// Each frame adds timeScale divided by the real frame time. At timeScale 1 and 0.02 s
			// this adds 50, and while paused (timeScale 0) it adds 0.
			accum += Time.timeScale / Time.unscaledDeltaTime;
			++frames;

			if (timeleft <= 0.0)
			{
				FPS = accum / frames;
				Text.text = System.Math.Round(FPS, 1).ToString() + " FPS";

				accum = 0.0f;
				frames = 0;
				timeleft = UpdateInterval;
			}
		}
	}
}
