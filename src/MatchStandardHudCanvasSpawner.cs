/*
 * Configures the MatchStandardHudCanvas resource in Awake without calling Spawn.
 */
namespace Oblerio
{
    public class MatchStandardHudCanvasSpawner : ResourceSpawner<MatchStandardHudCanvas>
    {
        void Awake ()
        {
            Resource = "MatchStandardHudCanvas";
            UseTransforms = true;
        }
    }
}
