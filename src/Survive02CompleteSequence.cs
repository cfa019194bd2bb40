/*
 * Runs on mission completion. It saves the time, logs the event and stops the mission timer. Then
 * it slows the game to 0.1 for half a second, freezes it at 0 and shows the completion panel,
 * whose continue hold calls ChangeScene.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
    public class Survive02CompleteSequence : CompleteSequence
    {
        protected override IEnumerator OnExec()
        {
            SaveTime();
            LogEvent();

            session.Timer.Stop();

            GameTime.Scale = 0.1f;
            yield return new WaitForSeconds(0.5f);
            GameTime.Scale = 0f;
            Survive02CompleteCanvas.Complete(Continue);
            yield return false;
        }

        private void Continue()
        {
            ChangeScene();
        }
    }
}
