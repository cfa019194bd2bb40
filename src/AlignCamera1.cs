/*
 * Holds camera alignment settings, a clip-plane corner struct and a distance comparer, with no
 * per-frame behaviour of its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DistanceSorter = System.Collections.Generic.IComparer<UnityEngine.RaycastHit>;

namespace Oblerio
{
    public class AlignCamera1 : MonoBehaviour
    {
        [HideInInspector] public Transform CameraTarget;
        [HideInInspector] public Transform CameraColliderRaycastRoot;
        [HideInInspector] public Player Player;

        public Vector3 CameraTargetAmplitude = new Vector3(2, 5, 7.2f);
        public float Distance = 1;
        public float Speed = 1;
        public float Height = 1;
        public float Offset = 1;

        public Transform CameraDirection;
        public Transform CameraPosition;
        public bool FixedHeight;

        Vector3 target_pos = Vector3.up;
        float target_cam_root_pos_lerp_rate = 0.05f;

        /// <summary>
        /// Four named corner positions; nothing here fills them.
        /// </summary>
        public struct ClipPlanePoints
        {
            public Vector3 UpperLeft;
            public Vector3 UpperRight;
            public Vector3 LowerLeft;
            public Vector3 LowerRight;
        }

        RayHitComparer rayHitComparer;

        float nearest_clip_distance;

        /// <summary>
        /// Sorts raycast hits nearest first.
        /// </summary>
        public class RayHitComparer : IComparer<RaycastHit>
        {
            public int Compare(RaycastHit x, RaycastHit y)
            {
                return x.distance.CompareTo(y.distance);
            }
        }                
    }
}
