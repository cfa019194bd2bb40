/*
 * Cardboard camera type that adds nothing to PlayerCamera's start-up or its empty input hooks.
 */
using UnityEngine;

namespace Oblerio {
	public class CardboardPlayerCamera : PlayerCamera {
	}
}
