/*
 * Recenters the VR view once, one frame after this component starts.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class CardboardRecenter : MonoBehaviour
	{
		IEnumerator Start () {
			yield return null;
			VRTools.Recenter();
		}
	}	
}
