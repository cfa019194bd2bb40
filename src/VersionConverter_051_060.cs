/*
 * Registers a 0.5.1 to 0.6.0 converter that queues the invite dialog for users who have
 * multiplayer invites disabled.
 */
namespace Oblerio
{
    public class VersionConverter_051_060 : VersionConverter
    {
        void Awake ()
        {
            AddConverter("0.5.1", "0.6.0", Convert_051_060);
        }

        void Convert_051_060 ()
        {
            // Show user dialog for invites only once
            if (!InviteToMultiplayerSettings.IsEnabled)
            {
                TurnOnNotifications.ActivateDialog();
            }
        }

    }
}
