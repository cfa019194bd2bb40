/*
 * Writes one of two fixed labels into this object's Text, depending on whether Unity reports a VR
 * device present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;


namespace Oblerio
{
	public class iostest : MonoBehaviour
	{
		// ------------------------------------------------------------------------
		// Use this for initialization
		// ------------------------------------------------------------------------
		void Start()
		{
			Text text = GetComponent<Text>();
			if (VRDevice.isPresent == true)
			{
				text.text = "GearVR";
			}
			else
			{
				text.text = "Cardboard";
			}
		}
	} // class iostest
} // namespace Oblerio
