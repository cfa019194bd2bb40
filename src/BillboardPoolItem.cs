/*
 * Pool item that turns to face the player camera every frame while active. Activate asks
 * CameraSpawn for the camera through a callback, and Release drops the camera so a reused item
 * waits for a fresh one.
 */
using UnityEngine;

namespace Oblerio
{
    public class BillboardPoolItem : PoolItem
    {
        private PlayerCamera camera;

        public override void Activate()
        {
            base.Activate();
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
        }

        private void OnCameraSpawn(PlayerCamera cam)
        {
            camera = cam;
        }

        private void Update()
        {
            if (camera != null)
            {
                transform.LookAt(camera.Position);
            }
        }

        public override void Release()
        {
            camera = null;
            base.Release();
        }
    }
}
