/*
 * Changes to the scene named by Level on click; disabling itself ignores repeated clicks.
 */
namespace Oblerio
{
    public class CloseGameButton : MenuButton
    {
        public string Level;

        protected override void OnClick()
        {
            if (!enabled)
                return;

            enabled = false;
            Game.ChangeScene(Level);
        }
    }
}
