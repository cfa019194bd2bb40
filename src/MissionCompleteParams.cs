/*
 * The record of how a mission ended: its scene, the mission level it was played at, the mission
 * time, and the level it moved to. Create starts both levels at -1, which means no level.
 */
namespace Oblerio
{
    public class MissionCompleteParams
    {
        public string Scene;
        public int Level;
        public float Time;
        public int NewLevel;

        public static MissionCompleteParams Create()
        {
            return new MissionCompleteParams() { Level = -1, NewLevel = -1 };
        }
    }
}
