/*
 * Spawns the ConnectingToServerCanvas resource during Awake, setting Resource and UseTransforms
 * before calling Spawn.
 */
namespace Oblerio
{
    public class ConnectingToServerCanvasSpawner : ResourceSpawner<ConnectingToServerCanvas>
    {
        void Awake ()
        {
            Resource = "ConnectingToServerCanvas";
            UseTransforms = true;
            Spawn();
        }
    }
}
