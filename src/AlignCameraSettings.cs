/*
 * Inspector values for camera placement: distance, smoothing speed, height, side offset and
 * spectator auto-rotation.
 */
using UnityEngine;

namespace Oblerio
{
    public class AlignCameraSettings : MonoBehaviour
    {
        public bool AutoRotateSpectator;

        public float Distance = 4;
        public float Speed = 1.5f;
        public float Height = 1;
        public float Offset = 1;

        public Vector3 TergetRootAmplitude = new Vector3(2, 1, 5);
        public float TergetRootLerpRate = 0.05f; // 1 / 20

    }
}
