/*
 * Changes to NextLevel automatically after AutoSwitchByTime seconds. If that value is zero or
 * less, it changes once the Exit action is pressed three times within two seconds of the first
 * press.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class SwitchLevel : MonoBehaviour
	{
		public string NextLevel;
		public float AutoSwitchByTime;

		private PlayerInputAction exit_action;
		private int counter;

		IEnumerator Start()
		{
			if (AutoSwitchByTime > 0)
			{
				yield return new WaitForSeconds(AutoSwitchByTime);
				Game.ChangeScene(NextLevel);
			}
			else
			{
				exit_action = PlayerInput.GetAction("Exit");
			}
		}

		void Update()
		{
			if (exit_action != null && exit_action.WasPressed)
			{
				// The first press opens a two-second window, and the timeout coroutine resets the
				// count when the window ends.
				if (counter == 0)
					StartCoroutine("timeout");

				// Presses at 0, 0.8 and 1.5 s switch the level; presses at 0, 1 and 2.5 s do not,
				// because the count resets at 2 s and the third press starts a new window.
				if (++counter >= 3)
				{
					StopCoroutine("timeout");
					counter = 0;
					Game.ChangeScene(NextLevel);
				}
			}
		}

		IEnumerator timeout()
		{
			yield return new WaitForSeconds(2);
			counter = 0;
		}
	}
}
