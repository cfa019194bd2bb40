/*
 * A component whose enable, disable, player-created and stats-changed hooks all have empty bodies.
 */
using UnityEngine;

namespace Oblerio
{
	public class MatchStatsText : MonoBehaviour
	{
		void OnEnable()
		{
		}

		void OnDisable()
		{
		}

		public virtual void OnPlayerCreated (Player player)
		{
		}

		void OnStatsChanged ()
		{
		}
	}
}
