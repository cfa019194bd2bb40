/*
 * The gamepad picture of the calibration screens, one Image per button to calibrate. ResetColors
 * paints them all one colour. BlinkOn makes one image pulse between DarkColor and white, twice a
 * second in unscaled time; BlinkOff stops that image where it is, and the caller sets its colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class GamePadIcon : MonoBehaviour
	{
		public Image Action1;
		public Image Action2;
		public Image Action3;
		public Image Action4;
		public Image Start;

		public Color DarkColor;

		Image blink_image;

		void Update()
		{
			if(blink_image != null)
				blink_image.color = Color.Lerp(DarkColor, Color.white, Mathf.PingPong(Time.unscaledTime * 2f, 1f));
		}

		public void ResetColors(Color color)
		{
			foreach(var image in new Image[] { Action1, Action2, Action3, Action4, Start })
				image.color = color;
		}

		public void BlinkOn(Image image)
		{
			blink_image = image;
		}

		public void BlinkOff(Image image)
		{
			if(blink_image == image)
				blink_image = null;
		}
	}
}
