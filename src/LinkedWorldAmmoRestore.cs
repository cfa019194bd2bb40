/*
 * Ties ammo restoring to room loads: on each room the session reports, the base OnLocalPlayerSpawn
 * handler is registered with PlayerBodySpawn.
 */
namespace Oblerio
{
    public class LinkedWorldAmmoRestore : AmmoRestore
    {
        private LinkedWorldGameSession session;

        protected override void Awake()
        {
            session = GetComponent<LinkedWorldGameSession>();
            session.OnRoomLoaded += OnRoomLoaded;
        }

        private void OnRoomLoaded(LinkedWorldRoom room)
        {
            PlayerBodySpawn.OnLocalPlayerSpawn(OnLocalPlayerSpawn);
        }
    }
}
