/*
 * Runs the match flow for a device whose team is already chosen. It spawns the match HUD and the
 * waiting canvas, and shows the team's waiting message once the player joins the room. It reacts
 * to the server's start, stop and add-time messages. With no team chosen, it shows team selection
 * instead and removes itself.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class TournamentManager : NetworkComponent
    {
        PlayersManager players;
        SpectateManager spectate;
        MatchStandardHudCanvas MatchHudCanvas;
        MatchWaitCanvas MatchWaitCanvas;
        PlayerCamera player_camera;
        public Camera SpectateCamera;

        void Start()
        {
            // TeamID is static in TournamentSetup, so it keeps the choice made in an earlier
            // scene.
            if (TournamentSetup.TeamID == RoomObjectID.None)
            {
                ResourceSpawner<TeamSelectCanvas>.SpawnResource();
                // Destroy takes effect at the end of the frame, hence the return; removing
                // DeviceHealthMonitor also stops health reports from a device without a team.
                Destroy(GetComponent<DeviceHealthMonitor>());
                Destroy(this);
                return;
            }

            MatchHudCanvas = ResourceSpawner<MatchStandardHudCanvas>.SpawnResource();
            MatchWaitCanvas = ResourceSpawner<MatchWaitCanvas>.SpawnResource();

            players = FindObjectOfType<PlayersManager>();
            players.OnJoinedToRoom += OnJoinedToRoom;

            net.AddMessageHandler(NetworkMessageType.StartMatch, OnStartMatch);
            net.AddMessageHandler(NetworkMessageType.StopMatch, OnStopMatch);
            net.AddMessageHandler(NetworkMessageType.AddMatchTime, OnAddMatchTime);

            spectate = FindObjectOfType<SpectateManager>();
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
        }

        void OnCameraSpawn(PlayerCamera cam)
        {
            player_camera = cam;
            // Without an assigned SpectateCamera, a spectator keeps the player camera until the
            // match starts.
            if (SpectateCamera != null && TournamentSetup.TeamID == RoomObjectID.SpectatorTeam)
            {
                player_camera.gameObject.SetActive(false);
                SpectateCamera.gameObject.SetActive(true);
            }
        }

        void OnJoinedToRoom()
        {
            Debug.Log("TournamentSetup.TeamID: " + TournamentSetup.TeamID);
            MatchWaitCanvas.canvas.enabled = true;
            switch (TournamentSetup.TeamID)
            {
                case RoomObjectID.Team1:
                    MatchWaitCanvas.RedTeamMessageBox.SetActive(true);
                    MatchWaitCanvas.BlueTeamMessageBox.SetActive(false);
                    MatchWaitCanvas.SpecTeamMessageBox.SetActive(false);
                    break;
                case RoomObjectID.Team2:
                    MatchWaitCanvas.RedTeamMessageBox.SetActive(false);
                    MatchWaitCanvas.BlueTeamMessageBox.SetActive(true);
                    MatchWaitCanvas.SpecTeamMessageBox.SetActive(false);
                    break;
                case RoomObjectID.SpectatorTeam:
                    MatchWaitCanvas.RedTeamMessageBox.SetActive(false);
                    MatchWaitCanvas.BlueTeamMessageBox.SetActive(false);
                    MatchWaitCanvas.SpecTeamMessageBox.SetActive(true);
                    break;
            }
        }

        void OnStartMatch(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            // Each of the three match messages carries one float, the seconds value passed to the
            // HUD.
            var seconds = reader.ReadSingle();
            MatchHudCanvas.StartMatch(seconds);
            MatchWaitCanvas.canvas.enabled = false;
            if (TournamentSetup.TeamID == RoomObjectID.SpectatorTeam)
            {
                // The spectate manager is activated only when no fixed spectate camera is set,
                // since OnCameraSpawn already switched to that camera.
                if (SpectateCamera == null)
                {
                    spectate.Activate(null);
                }
            }
            else
            {
                // Players join their saved team only when the match starts, not when they enter
                // the room.
                players.JoinTeam(TournamentSetup.TeamID);
            }
        }

        void OnStopMatch(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            var seconds = reader.ReadSingle();
            MatchHudCanvas.StopMatch(seconds);
        }

        void OnAddMatchTime(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            var seconds = reader.ReadSingle();
            MatchHudCanvas.AddTime(seconds);
        }
    }
}
