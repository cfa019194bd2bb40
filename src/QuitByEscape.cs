/*
 * Quits the application when Escape is pressed; Application.Quit has no effect in the editor.
 */
using UnityEngine;

namespace Oblerio
{
	public class QuitByEscape : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}
}
