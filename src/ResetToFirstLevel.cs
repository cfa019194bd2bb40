/*
 * Loads the scene at build index 1 while joystick buttons 10 and 11 are both held down.
 */
using UnityEngine;

namespace Oblerio
{
	public class ResetToFirstLevel : MonoBehaviour
	{
		void Start()
		{

		}

		void Update()
		{
			if (Input.GetKey(KeyCode.JoystickButton10) && Input.GetKey(KeyCode.JoystickButton11))
			{
				Application.LoadLevel(1);
			}
		}
	}
}
