/*
 * Recenters head tracking through Unity's VR input when a device is present, otherwise through the
 * Cardboard SDK if it exists.
 */
using UnityEngine;
using UnityEngine.VR;

namespace Oblerio
{

	public class VRTools
	{
		public static void Recenter () {
			if(VRDevice.isPresent) {
				InputTracking.Recenter();
			} else if(Cardboard.SDK != null) {
				Cardboard.SDK.Recenter();
			}
		}
	}
		
}
