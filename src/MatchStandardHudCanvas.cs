/*
 * Runs the non-mobile match HUD, made of a countdown clock and two zero-padded team scores. Start
 * waits one frame, then either deactivates the HUD on mobile or subscribes to the capture-the-flag
 * session's score and result events. StartMatch launches a coroutine that redraws the clock and
 * subtracts one second each second. StopMatch and AddTime overwrite the remaining time and redraw
 * it. A match result stops the coroutine and resets both scores to 00 one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class MatchStandardHudCanvas : MonoBehaviour
    {
        public Text TimeText;
        public Text RedText;
        public Text BlueText;

        Coroutine time_coroutine;
        float time;

        IEnumerator Start ()
        {
            yield return null;

            if (Application.isMobilePlatform)
            {
                gameObject.SetActive(false);
            }
            else
            {
                var session = FindObjectOfType<CaptureTheFlagGameSession>();

                session.OnScoresUpdated += OnScoresUpdated;
                session.OnMatchResult += OnMatchResult;
            }
        }

        public void StartMatch (float time)
        {
            this.time = time;
            time_coroutine = StartCoroutine(TimeCoroutine());
        }

        public void StopMatch (float time)
        {
            this.time = time;
            UpdateTimeText();
            StopCoroutine(time_coroutine);
            time_coroutine = null;
        }

        public void AddTime (float time)
        {
            this.time = time;
            UpdateTimeText();
        }

        void UpdateTimeText ()
        {
            // Negative remaining time is shown as zero, so the clock rests at 0 while the
            // coroutine keeps subtracting.
            TimeText.text = GameTime.Format(this.time > 0 ? this.time : 0);
        }

        IEnumerator TimeCoroutine ()
        {
            var sec = new WaitForSeconds(1f);
            
            while (enabled)
            {
                UpdateTimeText();
                yield return sec;
                time -= 1;
            }

            UpdateTimeText();
        }

        void OnScoresUpdated (RoomObjectID team_id, int score)
        {
            switch (team_id)
            {
                case RoomObjectID.Team1:
                    // Pads single digits, so 7 becomes 07 while 12 stays 12; other team IDs leave
                    // both texts unchanged.
                    RedText.text = (score < 10 ? "0" : "") + score;
                    break;
                case RoomObjectID.Team2:
                    BlueText.text = (score < 10 ? "0" : "") + score;
                    break;
            }
        }

        void OnMatchResult (MatchResultInfo result)
        {
            if (time_coroutine != null)
            {
                StopCoroutine(time_coroutine);
            }
            time_coroutine = null;

            Invoke("ResetText", 1f);
        }

        void ResetText ()
        {
            RedText.text = "00";
            BlueText.text = "00";
        }
    }
}
