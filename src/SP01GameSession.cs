/*
 * A MissionGameSession subtype that adds no members of its own.
 */
using UnityEngine;

namespace Oblerio
{
	public class SP01GameSession : MissionGameSession
	{
	}
}
