/*
 * Rift camera that sets the child camera's field of view to FOV after the base start-up when FOV
 * is positive; zero keeps the prefab's value.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio {
	public class RiftPlayerCamera : PlayerCamera {

		public float FOV = 0f;

		protected override IEnumerator Start () {
            yield return base.Start();

            if (FOV > 0f) {
                var cam = GetComponentInChildren<Camera>();
                cam.fieldOfView = FOV;
            }
        }
    }
}
