/*
 * Exposes Rewired's first player as the game's named actions. Awake fetches player 0, then wraps
 * each Rewired action in a PlayerAction keyed by the game's name. Buttons and axes use the same
 * wrapper: Value reads an axis, while IsPressed and WasPressed read whether a button is held or
 * went down this frame.
 */
using Rewired;

namespace Oblerio
{
    public class TpsStandalonePlayerInput : PlayerInput
    {
        public class PlayerAction : PlayerInputAction
        {
            private Rewired.Player player;
            private string action_name;

            public PlayerAction(Rewired.Player player, string action_name)
            {
                this.player = player;
                this.action_name = action_name;
            }

            public override float Value
            {
                get { return player.GetAxis(action_name); }
            }

            public override bool IsPressed
            {
                get { return player.GetButton(action_name); }
            }

            public override bool WasPressed
            {
                get { return player.GetButtonDown(action_name); }
            }
        }

        private Rewired.Player player;

        private void Awake()
        {
            // Must come first, because each PlayerAction captures this reference when it is
            // created.
            player = ReInput.players.GetPlayer(0);
            // Kept across scene loads, as Rewired's input manager keeps itself.
            DontDestroyOnLoad(gameObject);

            AddAction("Jump", "Jump");
            AddAction("Dodge", "Dodge");
            AddAction("Run", "Run");
            AddAction("Shoot", "Shoot");
            AddAction("Shield", "Shield");
            // The game's SwitchWeapon name maps to the Rewired action called Weapon.
            AddAction("SwitchWeapon", "Weapon");
            AddAction("Pause", "Pause");
            AddAction("Click", "Click");
            AddAction("Back", "Back");
            AddAction("Action", "Action");
            AddAction("Screenshot", "Screenshot");
            AddAction("Exit", "Exit");

            // Axes are registered as actions too, and callers read them through Value.
            AddAction("MoveHorizontal", "MoveHorizontal");
            AddAction("MoveVertical", "MoveVertical");
            AddAction("LookHorizontal", "LookHorizontal");
            AddAction("LookVertical", "LookVertical");
        }

        private void AddAction(string action_name, string rewired_name)
        {
            var action = new PlayerAction(player, rewired_name);
            actions.Add(action_name, action);
        }
    }
}
