/*
 * Mobile camera that inverts gamepad Y on its MouseLook before the base start-up, and turns that
 * MouseLook on and off to enable or disable look input.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio {
	public class MobilePlayerCamera : PlayerCamera {

		protected override IEnumerator Start () {
			var mouseLook = GetComponent<MouseLook>();
			mouseLook.InvertGamepadY = true;
			// Returns the base enumerator rather than yielding it, so Unity runs the base start-up
			// as this coroutine.
			return base.Start();
		}

        public override void EnableInput() {
            var mouseLook = GetComponent<MouseLook>();
            mouseLook.enabled = true;
        }

        public override void DisableInput () {
            var mouseLook = GetComponent<MouseLook>();
            mouseLook.enabled = false;
        }
    }
}
