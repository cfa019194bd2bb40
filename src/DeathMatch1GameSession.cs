/*
 * Death-match session that reports the DeathMatch1 game mode.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Oblerio
{
public class DeathMatch1GameSession : DeathMatchGameSession
{
	public override GameMode Mode { get { return GameMode.DeathMatch1; } }
}
}
