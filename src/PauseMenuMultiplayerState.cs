/*
 * Pause-menu panel that shows how many players are online in multiplayer and turns its graphics
 * and start button on only while that count is above zero. It refreshes whenever the multiplayer
 * monitor reports a rooms update, but only while the panel is enabled. A click on the button jumps
 * to multiplayer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class PauseMenuMultiplayerState : MonoBehaviour
    {
        public Text CountText;
        public MaskableGraphic[] Elements;

        private string text_template;
        private StartGameButton button;

        void Start()
        {
            UpdateState();
        }

        void OnEnable()
        {
            // Captured only on the first enable, so later text with the count in it never replaces
            // the "#" placeholder template.
            if (text_template == null)
            {
                text_template = CountText.text;
            }

            // Looked up and subscribed once, so enabling the panel again does not add duplicate
            // click handlers.
            if (button == null)
            {
                button = GetComponent<StartGameButton>();
                button.OnButtonClick += OnButtonClick;
            }

            // The subscription lasts only while the panel is enabled; OnDisable removes it.
            MultiplayerMonitor.OnActiveRoomsUpdate += UpdateState;
            UpdateState();
        }

        void OnDisable()
        {
            MultiplayerMonitor.OnActiveRoomsUpdate -= UpdateState;
        }

        private void UpdateState()
        {
            int count = MultiplayerMonitor.PlayersCount;
            // Every "#" is replaced with the count; for example, "# online" with a count of 4
            // becomes "4 online".
            CountText.text = text_template.Replace("#", count.ToString());

            foreach (var elem in Elements)
            {
                // With zero players all elements and the button are turned off.
                elem.enabled = count > 0;
            }

            button.enabled = count > 0;
        }

        private void OnButtonClick(MenuButton btn)
        {
            MultiplayerMonitor.JumpToMultiplayer(nameof(PauseMenuMultiplayerState));
        }

    }

}
