/*
 * A menu button whose Image is hidden on Awake and shown only while the button has focus.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class ComingSoonButton : MenuButton
	{
		public Image Image;

		protected override void Awake()
		{
			base.Awake();
			Image.gameObject.SetActive(false);
		}

		protected override void OnFocus()
		{
			Image.gameObject.SetActive(true);
		}

		protected override void OnUnfocus()
		{
			Image.gameObject.SetActive(false);
		}
	}
}
