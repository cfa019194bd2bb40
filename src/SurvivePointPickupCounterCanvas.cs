/*
 * Shows the collected/total count. Each pickup below the total flashes the image in PickColor for
 * 0.17 seconds and then returns it to BaseColor. Reaching the total sets the image to
 * CompleteColor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class SurvivePointPickupCounterCanvas : MonoBehaviour
    {
        public Text text;
        public Image image;
        public Color BaseColor;
        public Color PickColor;
        public Color CompleteColor;

        private SurviveGameSession session;
        private int count;
        private Coroutine coroutine;

        public void UpdateCounter(int collected, int total)
        {
            text.text = collected + "/" + total;

            if (collected < total)
            {
                // A running flash blocks new ones, so pickups that arrive during a flash do not
                // start another coroutine.
                if (coroutine == null)
                {
                    coroutine = StartCoroutine(pick());
                }
            }
            else
            {
                image.color = CompleteColor;
            }
        }

        private IEnumerator pick()
        {
            image.color = PickColor;
            yield return new WaitForSeconds(0.17f);
            image.color = BaseColor;
            // Clearing the handle lets the next pickup start a new flash.
            coroutine = null;
        }
    }
}
