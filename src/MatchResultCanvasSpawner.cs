/*
 * Spawns the MatchResultCanvas resource in Awake with UseTransforms enabled.
 */
namespace Oblerio
{
    public class MatchResultCanvasSpawner : ResourceSpawner<MatchResultCanvas>
    {
        void Awake ()
        {
            Resource = "MatchResultCanvas";
            UseTransforms = true;
            Spawn();
        }
    }
}
