/*
 * Copies the unrounded static FpsCounter.FPS value into a Text on every fixed-timestep tick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class FpsCounterCanvas : MonoBehaviour
	{
		public Text Text;

		void FixedUpdate()
		{
			Text.text = FpsCounter.FPS.ToString();
		}
	}
}
