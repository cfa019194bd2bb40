/*
 * Shows one team's score as two digits, updated from the capture-the-flag session's score events
 * and reset to "00" one second after the match result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class TeamScoreCanvas : MonoBehaviour
    {
        public RoomObjectID TeamID;
        public Text Text;

        private void Start()
        {
            // Subscribes to the session found in the scene when Start runs.
            var session = FindObjectOfType<CaptureTheFlagGameSession>();
            session.OnScoresUpdated += OnScoresUpdated;
            session.OnMatchResult += OnMatchResult;
        }

        private void OnScoresUpdated(RoomObjectID team_id, int score)
        {
            if (team_id == TeamID)
            {
                // Scores below 10 get a leading zero, so 7 becomes "07" and 12 stays "12".
                Text.text = score < 10 ? "0" + score : score.ToString();
            }
        }

        private void OnMatchResult(MatchResultInfo result)
        {
            // Invoke calls ResetText by name after one second.
            Invoke("ResetText", 1);
        }

        private void ResetText()
        {
            Text.text = "00";
        }

    }
}
