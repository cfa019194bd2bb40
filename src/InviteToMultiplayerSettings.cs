/*
 * A menu toggle for the multiplayer invite notification that stores its state in PlayerPrefs.
 * Having the key means the invite is off and not having it means on, so a new install starts
 * enabled. Each click flips the setting, saves it, logs an analytics event and refreshes the
 * ON/OFF label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{

    public class InviteToMultiplayerSettings : MenuButton
    {
        /// <summary>
        /// Only the key's presence matters, so its stored value is never read.
        /// </summary>
        private const string PREFS_KEY = "settings.online.players.notification.off";

        public static bool IsEnabled
        {
            // Static so other code, such as the invite canvas, can check the setting without an
            // instance.
            get { return PlayerPrefs.HasKey(PREFS_KEY) == false; }
        }

        public Text Text;

        protected override void OnStart()
        {
            UpdateText();
        }

        private void UpdateText()
        {
            Text.text = IsEnabled ? "ON" : "OFF";
        }

        protected override void OnClick()
        {
            if (IsEnabled)
            {
                // Writing any value creates the key, which turns the invite off; Save writes it to
                // storage at once.
                PlayerPrefs.SetInt(PREFS_KEY, 1);
                PlayerPrefs.Save();

                log_analytics("off");
            }
            else
            {
                TornOn();
                log_analytics("on");
            }

            UpdateText();
        }

        /// <summary>
        /// Static and public so the setting can be turned back on from outside this button.
        /// </summary>
        public static void TornOn()
        {
            PlayerPrefs.DeleteKey(PREFS_KEY);
            PlayerPrefs.Save();
        }

        private void log_analytics(string type)
        {
            // The event name adds the type to a fixed prefix, for example
            // "multiplayer.invite.off", with this GameObject's name as the source.
            AnalyticsApi.LogEvent(gameObject.name, "multiplayer.invite." + type);
        }
    }

}
