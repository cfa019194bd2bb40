/*
 * Shows the end-of-run panel. Complete or GameOver finds the canvas, stores the continue callback,
 * turns on the matching headline and records whether the run was completed. ShowResult then waits
 * for the camera spawn, places the panel 15 units ahead of the camera direction and fills the
 * result text from the score counter and the session timer. It also enables Update, which fills
 * ProgressImage while Click is held and calls ContinueCallback once the fill reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class Survive02CompleteCanvas : MonoBehaviour
    {
        public Canvas Canvas;
        public Text CompleteText;
        public Text GameOverText;
        public Text ResultText;
        public Image ProgressImage;
        public System.Action ContinueCallback;

        private PlayerInputAction continue_action;
        private float continue_timer;
        private bool completed;


        private void Start()
        {
            Canvas.enabled = false;
            CompleteText.enabled = false;
            GameOverText.enabled = false;
            continue_action = PlayerInput.GetAction("Click");
            // The component stays disabled so Update does not poll input until a result is on
            // screen.
            enabled = false;
        }

        private void Update()
        {
            if (continue_action.IsPressed)
            {
                // The hold uses unscaled time, so it works while the game's time is slowed or
                // frozen. Holding for 0.6 seconds and then releasing drains the fill back to zero
                // in 0.3 seconds, because it drains twice as fast.
                continue_timer += Time.unscaledDeltaTime;
            }
            else if (continue_timer > 0f)
            {
                continue_timer -= Time.unscaledDeltaTime * 2f;
            }

            ProgressImage.fillAmount = continue_timer;
            if (continue_timer >= 1f)
            {
                // The component is disabled before the callback runs, so the callback fires only
                // once.
                enabled = false;
                ContinueCallback();
            }
        }

        private void ShowResult()
        {
            FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);
        }

        private void OnCameraSpawn(PlayerCamera camera)
        {
            transform.SetParent(camera.Direction.transform, false);
            transform.localPosition = new Vector3(0f, 0f, 15f);
            transform.localRotation = Quaternion.identity;

            enabled = true;
            Canvas.enabled = true;
            Survive02ScoreCounter.Disable();

            var score = FindObjectOfType<Survive02ScoreCounter>();
            var session = FindObjectOfType<Survive02GameSession>();

            var text = string.Empty;
            // A game over happens during an unfinished wave, so one less wave is reported. Dying
            // during wave 4 shows "Waves - 03".
            var wave = completed ? score.Wave : score.Wave - 1;
            // Single digits are padded to two characters, so 7 becomes "07".
            text += "Waves - " + (wave < 10 ? "0" : string.Empty) + wave.ToString() + "\n";
            text += "Score - " + (score.Score < 10 ? "0" : string.Empty) + score.Score.ToString() + "\n";
            text += "Time - " + session.Timer.MissionTimeStr;
            ResultText.text = text;
        }

        /// <summary>
        /// Marks the run as completed and shows the panel with the completion headline.
        /// </summary>
        public static void Complete(System.Action callback)
        {
            var canvas = FindObjectOfType<Survive02CompleteCanvas>();
            canvas.ContinueCallback = callback;
            canvas.CompleteText.enabled = true;
            canvas.completed = true;
            canvas.ShowResult();
        }

        /// <summary>
        /// Marks the run as not completed, which makes the result report one wave fewer, and shows
        /// the panel with the game-over headline.
        /// </summary>
        public static void GameOver(System.Action callback)
        {
            var canvas = FindObjectOfType<Survive02CompleteCanvas>();
            canvas.ContinueCallback = callback;
            canvas.GameOverText.enabled = true;
            canvas.completed = false;
            canvas.ShowResult();
        }
    }
}
