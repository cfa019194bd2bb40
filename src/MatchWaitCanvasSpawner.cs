/*
 * Configures the MatchWaitCanvas resource in Awake without calling Spawn.
 */
using UnityEngine;

namespace Oblerio
{
    public class MatchWaitCanvasSpawner : ResourceSpawner<MatchWaitCanvas>
    {
        void Awake ()
        {
            Resource = "MatchWaitCanvas";
            UseTransforms = true;
        }

    }
}
