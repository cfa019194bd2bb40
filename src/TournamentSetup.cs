/*
 * Chooses the device's team at boot. For three seconds it watches for T, or for Jump and Shoot
 * held together. If neither happens and a valid team is saved in PlayerPrefs, it moves on to the
 * next scene. Otherwise it shows the red, blue and spectator buttons, which call SetTeam to save
 * the choice and move on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class TournamentSetup : MonoBehaviour
    {
        const string PlayerPrefsTeamKey = "TournamentSetup.Team";

        /// <summary>
        /// Static so the choice outlives this scene and is read by TournamentManager later; None
        /// means no team has been chosen.
        /// </summary>
        static RoomObjectID team_id = RoomObjectID.None;

        public static RoomObjectID TeamID
        {
            get { return team_id; }
        }

        public GameObject SetupText;
        public GameObject RedButton;
        public GameObject BlueButton;
        public GameObject SpecButton;

        IEnumerator Start()
        {
            Debug.Log("TeamID: " + TeamID);

            RedButton.SetActive(false);
            BlueButton.SetActive(false);
            SpecButton.SetActive(false);
            SetupText.SetActive(true);
            bool skip_setup = true;

            var jump_action = PlayerInput.GetAction("Jump");
            var shoot_action = PlayerInput.GetAction("Shoot");

            var wait = 3f;
            // Polled once per frame; wait drops by each frame's time, so the window lasts about
            // three seconds.
            while (wait > 0)
            {
                if (Input.GetKeyDown(KeyCode.T)
                    || (jump_action.IsPressed && shoot_action.IsPressed))
                {
                    skip_setup = false;
                    Debug.Log("Don't skip setup");
                    break;
                }
                yield return null;
                wait -= Time.deltaTime;
            }

            LoadTeamID();
            if (TeamID != RoomObjectID.None && skip_setup)
            {
                Debug.Log("LoadGame: " + TeamID + " skip_setup: " + skip_setup);
                LoadGame();
            }
            else
            {
                Debug.Log("Show team select buttonsZ");
                RedButton.SetActive(true);
                BlueButton.SetActive(true);
                SpecButton.SetActive(true);
                SetupText.SetActive(false);
            }
        }

        void LoadGame()
        {
            Game.NextScene();
        }

        public void SetTeam(RoomObjectID team_id)
        {
            TournamentSetup.team_id = team_id;
            // Stored as the enum's integer value so the next launch can skip selection.
            PlayerPrefs.SetInt(PlayerPrefsTeamKey, (int)team_id);
            LoadGame();
        }

        void LoadTeamID()
        {
            if (PlayerPrefs.HasKey(PlayerPrefsTeamKey))
            {
                var team = (RoomObjectID)PlayerPrefs.GetInt(PlayerPrefsTeamKey);
                // A stored value that is not one of the three teams is ignored, leaving team_id as
                // it was.
                if (team == RoomObjectID.Team1
                    || team == RoomObjectID.Team2
                    || team == RoomObjectID.SpectatorTeam)
                {
                    team_id = team;
                }
            }
        }
    }
}
