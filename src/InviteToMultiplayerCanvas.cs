/*
 * Shows a floating invite to multiplayer, attached to the player's camera, with the current online
 * player count. It appears when the monitor reports active rooms, the invite setting is on and the
 * count is above zero. It stays for ShowTime seconds, and the timer is restarted by each rooms
 * update and held while the progress image has any fill. When the progress image completes, the
 * game jumps to multiplayer. Start waits one second before listening for room updates, and a scene
 * change unsubscribes and destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class InviteToMultiplayerCanvas : MonoBehaviour
    {
        public Canvas Canvas;
        public Text Text;
        public ProgressImage ProgressImage;

        public float ShowTime;
        public Vector3 Position;
        public Vector3 Rotation;

        /// <summary>
        /// The Text content from the scene, saved once; the player count is appended to it on each
        /// update.
        /// </summary>
        private string text_template;

        /// <summary>
        /// Seconds left before the invite hides; zero means no countdown is running.
        /// </summary>
        private float show_time;
        private bool was_pressed;

        /// <summary>
        /// A coroutine so it can wait one second before subscribing to room updates.
        /// </summary>
        IEnumerator Start()
        {
            text_template = Text.text;

            Canvas.enabled = false;
            // Starts hidden with an empty fill; it appears only after a qualifying rooms update.
            ProgressImage.enabled = false;
            ProgressImage.Image.fillAmount = 0;
            ProgressImage.OnComplete += ProgressImage_OnComplete;

            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
            Game.OnChangeScene += Game_OnChangeScene;

            yield return new WaitForSeconds(1);

            MultiplayerMonitor.OnActiveRoomsUpdate += OnActiveRoomsUpdate;

            // If the monitor is already ready, the current state is shown now instead of waiting
            // for the next update event.
            if (MultiplayerMonitor.IsReady)
            {
                OnActiveRoomsUpdate();
            }
        }

        private void OnCameraSpawn(PlayerCamera cam)
        {
            // Parented to the camera's direction transform, so Position and Rotation are local to
            // where the player looks.
            transform.SetParent(cam.Direction);
            transform.localPosition = Position;
            transform.localRotation = Quaternion.Euler(Rotation);
        }

        private void Game_OnChangeScene()
        {
            // Both subscriptions are removed before destroying the object, so later events no
            // longer call into it.
            MultiplayerMonitor.OnActiveRoomsUpdate -= OnActiveRoomsUpdate;
            Game.OnChangeScene -= Game_OnChangeScene;

            Destroy(gameObject);
        }

        private void ProgressImage_OnComplete()
        {
            log_analytics("accept");
            MultiplayerMonitor.JumpToMultiplayer(nameof(InviteToMultiplayerCanvas));
        }

        private void OnActiveRoomsUpdate()
        {
            if (InviteToMultiplayerSettings.IsEnabled && MultiplayerMonitor.IsReady && MultiplayerMonitor.PlayersCount > 0)
            {
                // For example, a template ending in "Online: " and a count of 3 shows "Online: 3".
                Text.text = text_template + MultiplayerMonitor.PlayersCount;
                Canvas.enabled = true;
                ProgressImage.enabled = true;

                // Each qualifying update restarts the full display time.
                show_time = ShowTime;
            }
        }

        private void Update()
        {
            // Any fill means the player is interacting, so the countdown is held at ShowTime until
            // the fill drops back to zero.
            if (ProgressImage.Image.fillAmount > 0)
            {
                was_pressed = true;
                show_time = ShowTime;
            }
            else if (show_time > 0)
            {
                // Counts down by frame time, and hides the prompt on the frame it reaches zero or
                // below; for example, ShowTime 5 hides it after about 5 seconds without
                // interaction.
                show_time -= Time.deltaTime;
                if (show_time <= 0)
                {
                    show_time = 0;
                    Canvas.enabled = false;
                    ProgressImage.enabled = false;

                    log_analytics("ignore");
                }
            }
        }

        private void log_analytics(string type)
        {
            // Here it only clears was_pressed; the type argument is not used.
            was_pressed = false;
        }
    }

}
