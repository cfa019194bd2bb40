/*
 * Shows the current wave and score in the attached Text. Awake stores the component as a static
 * instance, the static NextWave and NextKill raise a value and redraw the text, and Disable hides
 * its canvas. The static methods depend on Awake having run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class Survive02ScoreCounter : MonoBehaviour
    {
        private static Survive02ScoreCounter instance;
        private Text text;
        public int Wave = 0;
        public int Score;
        public ParticleSystem WaveChangeFX;

        private void Awake()
        {
            instance = this;
            text = GetComponent<Text>();
        }

        private void update_text()
        {
            // Each number is padded to two digits, so 7 shows as "07" and 12 as "12".
            text.text = "Wave: " + (Wave < 10 ? "0" + Wave.ToString() : Wave.ToString()) + "\nScore: " + (Score < 10 ? "0" + Score.ToString() : Score.ToString());
        }

        public static void NextWave()
        {
            instance.Wave++;
            instance.update_text();
            instance.WaveChangeFX.Play();
        }

        public static void NextKill()
        {
            instance.Score++;
            instance.update_text();
        }

        public static void Disable()
        {
            instance.text.canvas.enabled = false;
        }
    }
}
