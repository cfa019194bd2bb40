/*
 * Shows the ammo count of the nearest parent WeaponManagerLocal as text and widens a backing image
 * to fit, refreshing it on each ammo-change event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class AmmoCountText : MonoBehaviour
	{
		public Text Text;
		public Image Image;

		private WeaponManagerLocal shoot;

		void Start()
		{
			shoot = GetComponentInParent<WeaponManagerLocal>();
			UpdateText();

			shoot.OnAmmoCountChanged += OnAmmoCountChanged;
		}

		void OnAmmoCountChanged(WeaponManagerLocal shoot, int dif)
		{
			UpdateText();
		}

		private void UpdateText()
		{
			Text.text = shoot.AmmoCount.ToString();
			// The width is 140 units per character, so an ammo count of 25 gives a 280-wide image;
			// the height keeps its current value.
			Image.rectTransform.sizeDelta = new Vector2(Text.text.Length * 140, Image.rectTransform.sizeDelta.y);
		}
	}
}
