/*
 * Handles the client side of a team capture-the-flag match. After base.Start it registers for
 * score updates and re-raises each one as OnScoresUpdated with a team id and score. It also
 * overrides the match result handler so the result message depends on the local player's team.
 * Spectators and players with no team see which team won, and team members see a win or a loss.
 * Subclasses only fix Mode.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public abstract class CaptureTheFlagGameSession : MultiplayerGameSession
    {
        /// <summary>
        /// Raised with the team id and that team's new score; TeamScoreCanvas subscribes to it.
        /// </summary>
        public event Action<RoomObjectID, int> OnScoresUpdated;

        public bool ReturnDropedFlag;

        protected override void Start()
        {
            base.Start();

            // Registered after base.Start, which runs first, so the base session's own setup is
            // already done when score messages can arrive.
            net.AddMessageHandler(NetworkMessageType.ScoresUpdate, OnScoresUpdate);
        }

        private void OnScoresUpdate(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            // The payload is two Int32 values in this order, team id then score; the team id is
            // cast to RoomObjectID before the event is raised.
            int team_id = reader.ReadInt32();
            int scores = reader.ReadInt32();

            Debug.Log("OnScoresUpdate: " + team_id + " | " + scores);

            if (OnScoresUpdated != null)
                OnScoresUpdated((RoomObjectID)team_id, scores);
        }

        protected override void OnResultMessage(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            // The payload is the winning team id followed by an Int32 score.
            var id = reader.ReadRoomObjectID();
            var score = reader.ReadInt32();

            Debug.Log("OnResultMessage: " + ClientManager.State.TeamID);

            // Players without a real team get a neutral message; Team1 is shown as red and any
            // other winner as blue.
            if (ClientManager.State.TeamID == RoomObjectID.SpectatorTeam || ClientManager.State.TeamID == RoomObjectID.None)
            {
                Debug.Log("OnResultMessage: SpectatorTeam");
                OnMatchResultExec(new MatchResultInfo() { 
                    WinTeamID = id, 
                    Message = (id == RoomObjectID.Team1) ? "RED TEAM WIN!!!" : "BLUE TEAM WIN!!!",
                    YouWin = false
                });
            }
            else if (id == ClientManager.State.TeamID)
            {
                OnMatchResultExec(new MatchResultInfo() { Message = "YOUR TEAM WIN!!!", YouWin = true });
            }
            else
            {
                OnMatchResultExec(new MatchResultInfo() { Message = "YOUR TEAM FAIL", YouWin = false });
            }

            //Останавливаем матч для остальных игроков
            RestartSequence.StopMatch();
        }
    }
}
