/*
 * Binds the generic StaticPrefabSpawner base to the ServerApi type without adding anything.
 */
using UnityEngine;
using SimpleJSON;

namespace Oblerio {
	public class ServerApiSpawner : StaticPrefabSpawner<ServerApi> {
	}
}
