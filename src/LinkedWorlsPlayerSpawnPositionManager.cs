/*
 * Overrides Awake with an empty body, so the base Awake does not run.
 */
using UnityEngine;

namespace Oblerio
{
    public class LinkedWorlsPlayerSpawnPositionManager : PlayerSpawnPositionManager
    {
        protected override void Awake()
        {
            // Do nothing
        }
    }
}
