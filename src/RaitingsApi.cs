/*
 * Declares a component whose Start callback does nothing.
 */
using UnityEngine;

namespace Oblerio {
	public class RaitingsApi : MonoBehaviour {
		void Start() {
		}
	}
}
