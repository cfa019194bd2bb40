/*
 * Fades a full-screen Image between two colours using one tracked coroutine per instance. The
 * static entry points find the scene's Fade with FindObjectOfType and stop any running fade before
 * starting or snapping to a new colour, so only one fade runs at a time. Enabling the component
 * starts a fade-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Oblerio
{
    /** Simple class that can be used to fade to black and back */
    public class Fade : MonoBehaviour
    {
        public Image FadeImage;
        public Color FadeInColor;
        public Color FadeOutColor;
        public float FadeSpeed = 3.0f;

        private Coroutine coroutine;

        private void OnEnable()
        {
            FadeIn();
        }

        /// <summary>
        /// Progress i grows by unscaled delta time times FadeSpeed, so with FadeSpeed 3 a fade
        /// takes about a third of a second even while the time scale is zero. The handle is cleared
        /// before the callback runs, so the callback can start another fade.
        /// </summary>
        IEnumerator fade(Color from, Color to, bool disable_canvas, Action callback)
        {
            if (!FadeImage.enabled)
            {
                FadeImage.enabled = true;
            }
            for (var i = 0f; i < 1f; i += Time.unscaledDeltaTime * FadeSpeed)
            {
                FadeImage.color = Color.Lerp(from, to, i);
                yield return null;
            }
            FadeImage.color = to;
            FadeImage.enabled = !disable_canvas;
            coroutine = null;
            callback?.Invoke();
        }

        /// <summary>
        /// This parameterless overload stops only the tracked fade, leaving the object's other
        /// coroutines running.
        /// </summary>
        void StopCoroutine()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// Snaps straight to FadeOutColor and cancels any fade in progress.
        /// </summary>
        public static void TurnBlack()
        {
            var fade = FindObjectOfType<Fade>();
            if (fade != null)
            {
                fade.StopCoroutine();
                fade.FadeImage.enabled = true;
                fade.FadeImage.color = fade.FadeOutColor;
            }
            else
            {
                Debug.Log("TurnBlack: fade not found");
            }
        }

        public static void FadeIn()
        {
            var fade = FindObjectOfType<Fade>();
            if (fade != null)
            {
                fade.StopCoroutine();
                fade.coroutine = fade.StartCoroutine(fade.fade(fade.FadeOutColor, fade.FadeInColor, true, null));
            }
        }

        public static void FadeOut(Action callback)
        {
            var fade = FindObjectOfType<Fade>();
            if (fade != null)
            {
                fade.StopCoroutine();
                fade.coroutine = fade.StartCoroutine(fade.fade(fade.FadeInColor, fade.FadeOutColor, false, callback));
            }
            else
            {
                // With no Fade in the scene the callback still runs, immediately.
                callback?.Invoke();
            }
        }
    }
}
