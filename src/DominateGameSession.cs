using UnityEngine;


namespace Oblerio
{
	public class DominateGameSession : MissionGameSession
	{

	} // class DominateGameSession
} // namespace Oblerio
