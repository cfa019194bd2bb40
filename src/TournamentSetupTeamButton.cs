/*
 * A menu button that, when clicked, sets the scene's TournamentSetup team to its own TeamID.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Oblerio
{
	public class TournamentSetupTeamButton : MenuButton
	{
        public RoomObjectID TeamID;

		protected override void OnClick()
		{
			FindObjectOfType<TournamentSetup>().SetTeam(TeamID);
		}
	}
}
