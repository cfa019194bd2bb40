/*
 * Network spawner for ammo pickups that uses the "NetworkAmmoPickup3" prefab. A remote spawn
 * message replaces any current items with one at this spawner under the given object id. A
 * committed pickup adds AmmoCount to the local player's ammo and shows the gain in the HUD log.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio {
    public class NetworkAmmoSpawner : NetworkSpawner<NetworkAmmoPickup> {
        public float Timeout;
        public int AmmoCount = 50;
        public int TeamID = -1;

        protected override string PrefabName { get { return "NetworkAmmoPickup3"; }}
        protected override RoomObjectType ObjectType { get { return RoomObjectType.Ammo; }}

        protected override void OnRemoteSpawn (PlayerInfo pi, NetworkMessageType type, NetworkReader reader, int object_uid) {
            ReleaseItems();
            SpawnObject(object_uid, transform.position, transform.rotation.eulerAngles);
        }

        private void AddAmmo () {
            int add_count = AmmoCount;
            local_player.Shoot.AddAmmo(add_count);
            // With the default of 50, the log reads "AMMO: +50" for two seconds.
            HudLogCanvas.Write("AMMO: +" + add_count, 2f);
        }

        protected override void OnPickupCommit (PlayerInfo pi, NetworkMessageType type, NetworkReader reader) {
            // The base commit handling runs before the ammo is added.
            base.OnPickupCommit(pi, type, reader);
            AddAmmo();
        }

    }

}
