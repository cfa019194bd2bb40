/*
 * Holds project-wide settings in a ScriptableObject asset, which Data loads from
 * Resources/GameConfig on first access and then caches in a static field.
 */
using UnityEngine;

namespace Oblerio
{
    [CreateAssetMenu(fileName = "GameConfig", menuName = "HARDCODE/GameConfig", order = 1)]
    public class GameConfig : ScriptableObject
    {
        [HideInInspector]
        public string PrevVersion;
        public string Version;
        public LayerMask AimLayerMask;
        public LayerMask ShootLayerMask;
        public CameraSpawn.CameraType CameraType;
        public bool EnableMissionLevelDown = false;
        public TeamsConfig Teams;

        private static GameConfig data;
        public static GameConfig Data
        {
            get
            {
                if (data == null)
                {
                    // Resources.Load returns null when no asset named GameConfig exists, so the
                    // load is tried again on every access until it succeeds.
                    data = Resources.Load<GameConfig>("GameConfig");
                }
                return data;
            }
        }
    }
}
