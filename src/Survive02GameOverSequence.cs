/*
 * Game-over coroutine: hides the player, spawns a death effect, stops the timer, slows then
 * freezes time, and hands control to the completion canvas.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
    public class Survive02GameOverSequence : GameOverSequence
    {
        protected override IEnumerator OnExec(LocalPlayer player)
        {
            player.HideBody();
            session.InstantiatePlayerDeathPrefab(player.transform.position + Vector3.up, player.transform.rotation);

            session.Timer.Stop();

            GameTime.Scale = 0.1f;
            yield return new WaitForSeconds(0.5f);
            GameTime.Scale = 0f;
            Survive02CompleteCanvas.GameOver(Continue);
            yield return false;
        }

        private void Continue()
        {
            // Time must be restored here, because the sequence left it at zero before the scene
            // change.
            GameTime.Scale = 1f;
            Game.ChangeScene(GameOverScene);
        }
    }
}
