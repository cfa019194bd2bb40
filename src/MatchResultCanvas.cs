/*
 * Displays the match outcome on a canvas held Distance units in front of the player camera. Start
 * clears all panels, texts and team banners and subscribes to the multiplayer session's match
 * start and match result events. When the camera spawns, it parents the canvas under the camera's
 * Direction transform. A result with no winning team shows the personal win or fail panel with the
 * session's message. A team result activates the red or blue banner, and the next match start
 * clears everything again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class MatchResultCanvas : MonoBehaviour
    {
        public float Distance;
        
        public Image WinPanel;
        public Image FailPanel;
        public Text WinText;
        public Text FailText;

        public GameObject RedTeamWin;
        public GameObject BlueTeamWin;

        LocalPlayer player;
        PlayerCamera camera;
        MultiplayerGameSession session;

        void Start ()
        {
            WinText.text = string.Empty;
            FailText.text = string.Empty;

            WinPanel.enabled = false;
            FailPanel.enabled = false;

            RedTeamWin.SetActive(false);
            BlueTeamWin.SetActive(false);

            session = FindObjectOfType<MultiplayerGameSession>();

            session.OnMatchStart += OnMatchStart;
            session.OnMatchResult += OnMatchResult;

            FindObjectOfType<CameraSpawn>().OnSpawn(OnPlayerCameraSpawned);
        }

        void OnPlayerCameraSpawned (PlayerCamera camera)
        {
            this.camera = camera;

            transform.SetParent(camera.Direction, false);
            transform.localPosition = new Vector3(0, 0, Distance);
        }

        void OnMatchResult (MatchResultInfo result)
        {
            // WinTeamID None means there is no team outcome; any team other than Team1 shows the
            // blue banner.
            if (result.WinTeamID == RoomObjectID.None)
            {
                if (result.YouWin)
                {
                    WinText.text = result.Message;
                    WinPanel.enabled = true;
                }
                else
                {
                    FailText.text = result.Message;
                    FailPanel.enabled = true;
                }
            }
            else if (result.WinTeamID == RoomObjectID.Team1)
            {
                RedTeamWin.SetActive(true);
            }
            else
            {
                BlueTeamWin.SetActive(true);
            }
        }

        void OnMatchStart ()
        {
            WinText.text = string.Empty;
            FailText.text = string.Empty;

            WinPanel.enabled = false;
            FailPanel.enabled = false;

            RedTeamWin.SetActive(false);
            BlueTeamWin.SetActive(false);
        }
    }
}
