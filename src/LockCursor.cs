/*
 * Hides and locks the cursor on Awake. In the editor only, Escape toggles between
 * hidden-and-locked and visible-and-free.
 */
using UnityEngine;

namespace Oblerio {
	public class LockCursor : MonoBehaviour {
		/*
		 * Для редактора
		 */

		void Awake() {
			HideCursor();
		}

		void Update () {	
			if (Application.isEditor && Input.GetKeyDown(KeyCode.Escape)) {
				if (Cursor.visible) {
					HideCursor();
				} else {
					ShowCursor();
				}
			}
		}

		void HideCursor() {
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}

		void ShowCursor() {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}
}
