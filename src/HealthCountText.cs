/*
 * Shows the parent PlayerHealth's amount as text. It subscribes to the change event and draws the
 * current value once at start; the backing image widens by 140 units per character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class HealthCountText : MonoBehaviour
	{
		public Text Text;
		public Image Image;

		private PlayerHealth health;

		void Start()
		{
			health = GetComponentInParent<PlayerHealth>();
			health.OnPlayerHealthChanged += OnPlayerHealthChanged;
			UpdateText(health.HealthAmount);
		}

		/// <summary>
		/// Uses the amount passed by the event rather than reading the component again.
		/// </summary>
		void OnPlayerHealthChanged(Player player, int health_amount)
		{
			UpdateText(health_amount);
		}

		private void UpdateText(int health_amount)
		{
			Text.text = health_amount.ToString();
			Image.rectTransform.sizeDelta = new Vector2(Text.text.Length * 140, Image.rectTransform.sizeDelta.y);
		}
	}
}
