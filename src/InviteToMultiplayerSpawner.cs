/*
 * Spawns the multiplayer invite canvas resource in Awake, naming it after the canvas type.
 */
namespace Oblerio
{
    using UnityEngine;

    public class InviteToMultiplayerSpawner : ResourceSpawner<InviteToMultiplayerCanvas>
    {
        private void Awake()
        {
            // Resource must be set before Spawn, which loads by this name.
            Resource = typeof(InviteToMultiplayerCanvas).Name;
            Spawn();
        }
    }

}
