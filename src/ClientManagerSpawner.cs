/*
 * Spawns the ClientManager from the resource named "ClientManager" and lets callers register a
 * callback for its spawn. Nothing is registered when no spawner is in the scene.
 */
using UnityEngine;

namespace Oblerio
{
public class ClientManagerSpawner : StaticResourceSpawner<ClientManager>
{
	protected override ClientManager Spawn()
	{
		this.Resource = "ClientManager";
		return base.Spawn();
	}

	public static void OnClientManagerSpawn( System.Action<ClientManager> callback )
	{
		var spawner = FindObjectOfType<ClientManagerSpawner>();
		if( spawner )
		{
			spawner.OnSpawn( callback );
		}
	}
}
}
