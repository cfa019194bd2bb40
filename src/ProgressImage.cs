/*
 * A hold-to-confirm image. While the component is enabled, holding the Click action fills Image at
 * one unit a second of unscaled time, and letting go drains it twice as fast. When it is full,
 * the component empties it, disables itself and raises OnComplete once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class ProgressImage : MonoBehaviour
    {
        public Image Image;

        public event Action OnComplete;

        private PlayerInputAction click_action;

        private void Start()
        {
            click_action = PlayerInput.GetAction("Click");
        }

        private void Update()
        {
            float delta = click_action.IsPressed ? Time.unscaledDeltaTime : -2f * Time.unscaledDeltaTime;
            Image.fillAmount = Mathf.Clamp01(Image.fillAmount + delta);

            if (Image.fillAmount >= 1f)
            {
                Image.fillAmount = 0;
                enabled = false;

                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }
    }
}
