/*
 * Spawns the LogoCanvas resource during Awake, setting Resource and UseTransforms before calling
 * Spawn.
 */
using UnityEngine;

namespace Oblerio
{
    public class LogoCanvasSpawner : ResourceSpawner<LogoCanvas>
    {
        void Awake ()
        {
            Resource = "LogoCanvas";
            UseTransforms = true;
            Spawn();
        }


    }
}
