/*
 * Shows a one-time yes/no dialog about multiplayer invites when ActivateDialog has set a
 * PlayerPrefs flag. Without the flag, Awake goes straight to the next scene. With it, the canvas
 * is shown, and either button logs an analytics event, clears the flag and moves on; Yes also
 * turns invites on.
 */
using UnityEngine;

namespace Oblerio
{
    public class TurnOnNotifications : MonoBehaviour
    {
        const string PREFS_KEY = "multiplayer.invite.turn_back.show";

        public Canvas Canvas;
        public MenuButton YesButton;
        public MenuButton NoButton;

        public static void ActivateDialog ()
        {
            PlayerPrefs.SetInt(PREFS_KEY, 1);
            PlayerPrefs.Save();
        }

        void Awake ()
        {
            if (!PlayerPrefs.HasKey(PREFS_KEY))
            {
                NextScene();
                return;
            }

            Canvas.enabled = true;

            YesButton.OnButtonClick += YesButton_OnButtonClick;
            NoButton.OnButtonClick += NoButton_OnButtonClick;
        }

        void YesButton_OnButtonClick (MenuButton obj)
        {
            AnalyticsApi.LogEvent(name, "multiplayer.invite.turn_back.yes");

            InviteToMultiplayerSettings.TornOn();

            // Deleting the key keeps the dialog from appearing on later runs.
            PlayerPrefs.DeleteKey(PREFS_KEY);

            NextScene();
        }

        void NoButton_OnButtonClick (MenuButton obj)
        {
            AnalyticsApi.LogEvent(name, "multiplayer.invite.turn_back.no");

            PlayerPrefs.DeleteKey(PREFS_KEY);

            NextScene();
        }

        void NextScene ()
        {
            Canvas.enabled = false;
            Game.NextScene();
        }

    }
}
