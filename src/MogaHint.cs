/*
 * Shows this object's Image and its child Text only while some connected joystick's name contains
 * "MOGA" or "Moga", rechecking every two seconds until the component is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class MogaHint : MonoBehaviour
	{
		Coroutine coroutine;

		void OnEnable()
		{
			coroutine = StartCoroutine(WaitMoga());
		}

		void OnDisable()
		{
			StopCoroutine(coroutine);
		}

		IEnumerator WaitMoga()
		{
			var image = GetComponent<Image>();
			var text = GetComponentInChildren<Text>();
			var wait = new WaitForSeconds(2f);
			while(enabled)
			{
				var show = false;
				var joys = Input.GetJoystickNames();
				foreach(string joy in joys)
				{
					if (joy.IndexOf("MOGA") >= 0 || joy.IndexOf("Moga") >= 0)
					{
						show = true;
					}
				}

				image.enabled = show;
				text.enabled = show;

				yield return wait;
			}
		}
	}
}
