/*
 * Picks a player camera prefab from Type, instantiates it at this spawner's position and rotation,
 * and passes its PlayerCamera to the PrefabSpawner base through Spawned.
 */
using UnityEngine;

namespace Oblerio {

    public class CameraSpawn2 : PrefabSpawner<PlayerCamera> {

        public CameraType Type;
        //Prefabs
        public GameObject StandartPrefab;
        public GameObject MobilePrefab;
        public GameObject RiftPrefab;
        public GameObject VivePrefab;
        public GameObject GearVrPrefab;
        public GameObject CardboardHeadPrefab;
        public GameObject CardboardManagerPrefab;

        public enum CameraType {
            Auto = 0,
            Standart = 1,
            Mobile = 2,
            Rift = 3,
            Cardboard = 4,
            GearVR = 5
        }

        void Start () {
            GameObject prefab = null;

            switch (Type) {
                case CameraType.Standart:
                    prefab = StandartPrefab;
                    break;
                case CameraType.Mobile:
                    prefab = MobilePrefab;
                    break;
                case CameraType.Rift:
                    prefab = RiftPrefab;
                    break;
                case CameraType.GearVR:
                    prefab = GearVrPrefab;
                    break;
                // Auto, Cardboard and any unlisted value all land here and use the Cardboard head
                // prefab.
                default:
                    //CardboardHeadPrefab
                    prefab = CardboardHeadPrefab;

                    // A Cardboard manager is created only when the scene has none, so an existing
                    // one is reused.
                    if (FindObjectOfType<Cardboard>() == null) {
                        Instantiate(CardboardManagerPrefab);
                    }
                    break;
            }

            GameObject camera = Instantiate(prefab, transform.position, transform.rotation);
            // GetComponent looks only on the prefab's root object and returns null if that object
            // has no PlayerCamera.
            Spawned(camera.GetComponent<PlayerCamera>());
        }
    }
}
