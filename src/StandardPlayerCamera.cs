/*
 * Desktop camera whose input hooks turn its MouseLook on and off; the component is looked up on
 * each call and must be on this object.
 */
using UnityEngine;

namespace Oblerio {
	public class StandardPlayerCamera : PlayerCamera {

        public override void EnableInput() {
            var mouseLook = GetComponent<MouseLook>();
            mouseLook.enabled = true;
        }

        public override void DisableInput() {
            var mouseLook = GetComponent<MouseLook>();
            mouseLook.enabled = false;
        }
    }
}
