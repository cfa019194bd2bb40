/*
 * Spawns the Config prefab through StaticPrefabSpawner; all of its behaviour comes from that
 * generic base.
 */
using UnityEngine;

namespace Oblerio
{
    public class ConfigSpawner : StaticPrefabSpawner<Config>
    {
    }
}
