/*
 * Ends the game for a local player. It hides the body, shows the session's death effect one unit
 * above the player, waits three seconds and loads GameOverScene.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class GameOverSequence : MonoBehaviour {
		protected GameSession session;
		public string GameOverScene = "GameOver";

		void Awake () {
			session = GetComponent<GameSession>();
		}

		public void Exec (LocalPlayer player) {
			StartCoroutine(OnExec(player));
		}

		protected virtual IEnumerator OnExec (LocalPlayer player) {
			player.HideBody();
			session.InstantiatePlayerDeathPrefab(player.transform.position + Vector3.up, player.transform.rotation);
			yield return new WaitForSeconds(3f);
			Game.ChangeScene(GameOverScene);
		}
	}
}
