/*
 * Holds one log row's text and its expiry Time. Start grabs the panel Image and its starting
 * alpha, which the log uses as the base for fading.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Oblerio
{
	public class HudLogRow : MonoBehaviour
	{
		public Text			Text;
		public float		Height;
		public float		InitPanelAlpha;

		[HideInInspector]
		public Image		Image;
		public float		Time;

		// ------------------------------------------------------------------------
		// Use this for initialization
		// ------------------------------------------------------------------------
		void Start()
		{
			Image = GetComponent<Image>();
			InitPanelAlpha = Image.color.a;
		}
	} // class HudLogRow
} // namespace Oblerio
