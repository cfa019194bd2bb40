using UnityEngine;
using UnityEngine.UI;


namespace Oblerio
{
	public class TimeZoneText : MonoBehaviour
	{
		// ------------------------------------------------------------------------
		// Use this for initialization
		// ------------------------------------------------------------------------
		void Start()
		{
		}
	} // class TimeZoneText
} // namespace Oblerio
