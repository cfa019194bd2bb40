/*
 * Keeps this object behind its pooled pickup, as seen from the player camera, and turned toward
 * the camera. It attaches on each pool activation and drops the camera and its release handler on
 * release, so reused pickups do not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio {
    public class PickupBackground : MonoBehaviour {
        public float Distance;
        public Vector3 CenterOffset;

        private PoolItem pool_item;
        private PlayerCamera camera;

        private void Awake () {
            pool_item = GetComponentInParent<PoolItem>();
            pool_item.OnActivate += OnActivate;
        }

        private void OnActivate (PoolItem pool_item) {
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
            pool_item.OnRelease += OnRelease;
        }

        private void OnCameraSpawn (PlayerCamera cam) {
            camera = cam;
        }

        private void OnRelease (PoolItem pickup) {
            camera = null;
            pool_item.OnRelease -= OnRelease;
        }

        private void Update () {
            if (camera == null || pool_item == null) return;

            Vector3 dif = (camera.transform.position - pool_item.transform.position).normalized;
            // Example: camera at (0,0,10), pickup at the origin, Distance 1 and no offset give dif
            // (0,0,1). This object then sits at (0,0,-1), facing +z toward the camera.
            transform.position = pool_item.transform.position + CenterOffset + dif * -Distance;
            transform.rotation = Quaternion.LookRotation(dif);
        }
    }

}
