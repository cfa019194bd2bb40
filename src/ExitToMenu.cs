/*
 * Holds a list of two scene names and a counter that its timeout coroutine resets after two
 * seconds; Update returns at once in the Menu scene.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class ExitToMenu : MonoBehaviour
	{
		private int counter;
		string[] levels = new string[] {"Collect01", "Survive01"};

		void Start()
		{

		}

		void Update()
		{
			if (Application.loadedLevelName == "Menu")
				return;
		}

		IEnumerator timeout()
		{
			yield return new WaitForSeconds(2);
			counter = 0;
		}
	}
}
