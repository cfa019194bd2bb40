/*
 * Applies per-scene HDR and bloom settings to each player camera as it spawns. Awake subscribes to
 * camera spawns only when the Platform field matches the device: a mobile device needs Mobile, and
 * any other device needs Desktop. Each spawned camera then gets HDR, mobile bloom and cinematic
 * bloom setup, in that order, on the components in its hierarchy.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

namespace Oblerio
{
    public class CameraSceneParams : MonoBehaviour
    {
        public enum PlatformType
        {
            Desktop,
            Mobile
        }

        [Serializable]
        public class MobileBloomParams
        {
            public bool IsEnabled;
            public float Intensity;
        }
        
        [Serializable]
        public class CinematicBloomParams
        {
            public bool IsEnabled;
            /// <summary>
            /// A value of -1 marks a setting as unset. Only values above -1 overwrite the bloom's
            /// own settings.
            /// </summary>
            public float Threshold = -1;
            public float Exposure = -1;
            public float Radius = -1;
            public float Intensity = -1;
        }
    
        public PlatformType Platform;
        public bool HDR;
        public MobileBloomParams MobileBloom;
        public CinematicBloomParams CinematicBloom;
        
        private void Awake()
        {
            // On a mobile device with Platform set to Desktop nothing subscribes, so cameras keep
            // their defaults.
            if (Application.isMobilePlatform)
            {
                if (Platform == PlatformType.Mobile)
                {
                    CameraSpawn.OnCameraSpawn(OnCameraSpawn);
                }
            }
            else if (Platform == PlatformType.Desktop)
            {
                CameraSpawn.OnCameraSpawn(OnCameraSpawn);
            }
        }

        private void OnCameraSpawn(PlayerCamera cam)
        {
            SetupHDR(cam);
            SetupMobileBloom(cam);
            SetupCinematicBloom(cam);
        }

        private void SetupHDR(PlayerCamera player_cam)
        {
            // HDR is only ever switched on here. When it is false, cameras keep their current
            // setting.
            if (HDR)
            {
                var cameras = player_cam.GetComponentsInChildren<Camera>();
                foreach (var camera in cameras)
                    camera.hdr = HDR;
            }
        }

        private void SetupMobileBloom(PlayerCamera cam)
        {
            // Only the first MobileBloom in the camera's hierarchy is set. Its enabled state and
            // intensity are always overwritten, with no unset marker.
            var mobile_bloom = cam.GetComponentInChildren<MobileBloom>();
            if (mobile_bloom != null)
            {
                mobile_bloom.enabled = MobileBloom.IsEnabled;
                mobile_bloom.Intensity = MobileBloom.Intensity;
            }
        }
        
        private void SetupCinematicBloom(PlayerCamera cam)
        {
            var bloom = cam.GetComponentInChildren<Bloom>();
            if (bloom != null)
            {
                bloom.enabled = CinematicBloom.IsEnabled;
                // For example, a Threshold of 0 is applied, while the default -1 leaves the
                // bloom's own threshold unchanged.
                if (CinematicBloom.Threshold > -1)
                {
                    bloom.settings.threshold = CinematicBloom.Threshold;
                }
                if (CinematicBloom.Exposure > -1)
                {
                    bloom.settings.exposure = CinematicBloom.Exposure;
                }
                if (CinematicBloom.Radius > -1)
                {
                    bloom.settings.radius = CinematicBloom.Radius;
                }
                if (CinematicBloom.Intensity > -1)
                {
                    bloom.settings.intensity = CinematicBloom.Intensity;
                }
            }
        }
    }
}
