/*
 * Vive camera type with no behaviour beyond PlayerCamera's start-up and its empty input hooks.
 */
using UnityEngine;

namespace Oblerio {
	public class VivePlayerCamera : PlayerCamera {
	}
}
