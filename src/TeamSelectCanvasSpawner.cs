/*
 * Configures a ResourceSpawner to create the TeamSelectCanvas resource using its transforms.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
	public class TeamSelectCanvasSpawner : ResourceSpawner<TeamSelectCanvas>
	{
		private void Awake ()
		{
			Resource = "TeamSelectCanvas";
			UseTransforms = true;
		}
	}
}
