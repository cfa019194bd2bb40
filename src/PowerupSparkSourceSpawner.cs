/*
 * At start, sets the SparkSource resource and UseTransforms, then spawns once.
 */
using UnityEngine;

namespace Oblerio
{
    public class PowerupSparkSourceSpawner : ResourceSpawner<PowerupSparkSource>
    {
        void Start()
        {
            Resource = "SparkSource";
            UseTransforms = true;
            Spawn();
        }
    }
}
