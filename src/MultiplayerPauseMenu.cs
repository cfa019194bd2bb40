/*
 * Overrides the pause toggle for multiplayer. Game time is never scaled and time_only is ignored.
 * Pausing disables the local player's shooting and movement input and swaps the player camera for
 * the menu, and unpausing reverses those steps.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
    public class MultiplayerPauseMenu : PauseMenu
    {
        protected override IEnumerator toggle (bool time_only)
        {
            in_pause = !in_pause;
            StateChanged();

            if (in_pause)
            {
                if (player != null)
                {
                    player.Shoot.enabled = false;
                    player.Move.DisableInput();
                }

                player_camera.gameObject.SetActive(false);

                AlignCamera.enabled = true;

                for (var i = 0; i < transform.childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(true);

                // Waits one frame after showing the menu before recentring the view.
                yield return null;

                reset_pause_cam();
            }
            else
            {
                for (var i = 0; i < transform.childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(false);

                AlignCamera.enabled = false;

                player_camera.gameObject.SetActive(true);

                if (player != null)
                {
                    player.Move.EnableInput();

                    // Shooting is re-enabled 0.1 seconds after movement input, and only when a
                    // local player exists.
                    yield return new WaitForSeconds(0.1f);

                    player.Shoot.enabled = true;
                }
            }
        }

    }
}
