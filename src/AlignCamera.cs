/*
 * Drives the local player's third-person camera each frame. When the BodySurroundCaster reports
 * that the back is not free, the camera moves toward FirstPersonPosition at up to 20 units per
 * second; once within 0.1 it snaps there and hides the body. Otherwise a smoothed, unclipped
 * position follows a target behind, above and to the side of CameraTarget. Rays from the raycast
 * root to the camera's four clip points then pull the camera in front of the nearest hit. Shift
 * moves the camera and its smoothed position together across a jump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DistanceSorter = System.Collections.Generic.IComparer<UnityEngine.RaycastHit>;
using System;

namespace Oblerio
{
    public class AlignCamera : MonoBehaviour
    {
        [HideInInspector] public LocalPlayer Player;
        /// <summary>
        /// When set, the next Update does nothing except clear the flag, so exactly one frame of
        /// camera movement is skipped.
        /// </summary>
        [HideInInspector] public bool SkipFrame;

        public Transform CameraTarget;
        public CameraColliderRaycastRoot ColliderRaycastRoot;
        public Transform FirstPersonPosition;
        public Renderer BodyRenderer;
        public bool FixedHeight;

        public float ClipOffset;
        public LayerMask ClipLayerMask;

        BodySurroundCaster Surround;
        RayHitComparer rayHitComparer;

        int clip_point_index;
        bool first_person_view;

        private float LowPassFilterFactor;
        private bool use_gyro;
        private Vector3 gyro_shift = Vector3.zero;
        public float AccelerometerUpdateInterval = 1.0f / 60.0f;
        public float LowPassKernelWidthInSeconds = 1.0f;

        // Low pass value of accelerometer
        private Vector3 lowpass_gyro = Vector3.zero;

        /// <summary>
        /// Orders hits ascending by distance.
        /// </summary>
        public class RayHitComparer : IComparer<RaycastHit>
        {
            public int Compare(RaycastHit x, RaycastHit y)
            {
                return x.distance.CompareTo(y.distance);
            }
        }

        void Start()
        {
            Player = GetComponent<LocalPlayer>();
            Surround = GetComponentInChildren<BodySurroundCaster>();
            // Start needs a LocalPlayer on this object and a BodySurroundCaster below it; Surround
            // uses the camera direction to judge the free side.
            Surround.CameraDirection = Player.Camera.Direction;
            rayHitComparer = new RayHitComparer();
            // float.MaxValue marks a slot as no hit, so these slots sort last until a ray hits.
            top_hits[0].distance = float.MaxValue;
            top_hits[1].distance = float.MaxValue;
            top_hits[2].distance = float.MaxValue;
            top_hits[3].distance = float.MaxValue;
            // Starts smoothing from the camera's current spot rather than from the origin.
            uncliped_pos = Player.Camera.Position.position;
            use_gyro = SystemInfo.supportsGyroscope;
            //Set the reference value to zero since the user can place the device in any
            //arbitrary position when the app starts
            lowpass_gyro = Input.gyro.userAcceleration;
            LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
        }

        /// <summary>
        /// One slot per clip point, filled by RaycastCameraClipPoint.
        /// </summary>
        RaycastHit[] top_hits = new RaycastHit[4];
        Vector3 target_pos = Vector3.up;
        Vector3 smoothed_pos = Vector3.up;
        Vector3 uncliped_pos = Vector3.zero;

        void Update()
        {
            if (SkipFrame)
            {
                SkipFrame = false;
                return;
            }

            if (!Surround.BackFree)
            {
                if (first_person_view)
                {
                    Player.Camera.Position.position = FirstPersonPosition.position;
                }
                else
                {
                    // The step is clamped to 20 units per second, about 0.33 per frame at 60 fps.
                    Player.Camera.Position.position += Vector3.ClampMagnitude(FirstPersonPosition.position - Player.Camera.Position.position, Time.deltaTime * 20);
                    if (Vector3.Distance(Player.Camera.Position.position, FirstPersonPosition.position) <= 0.1f)
                    {
                        first_person_view = true;
                        BodyRenderer.enabled = false;
                    }
                }
            }
            else
            {
                float gyro_magnitude = 1;

                if (CameraTarget != null && CameraTarget.gameObject.activeInHierarchy)
                {
                    update_target_pos();
                }

                if (first_person_view)
                {
                    // Coming back from first-person view, jump straight to the target instead of
                    // lerping from the head position.
                    uncliped_pos = target_pos;
                }
                else
                {
                    // Moves a deltaTime times Speed fraction of the remaining gap each frame;
                    // Speed 1.5 at 60 fps closes 2.5 percent per frame.
                    uncliped_pos = Vector3.Lerp(uncliped_pos, target_pos, Time.deltaTime * Player.Camera.Settings.Speed * gyro_magnitude);
                }
                first_person_view = false;
                BodyRenderer.enabled = true;

                Vector3 pos;

                // Clipping runs only with an active raycast root and a hit; otherwise the camera
                // takes the unclipped position.
                if (ColliderRaycastRoot != null
                    && ColliderRaycastRoot.gameObject.activeInHierarchy
                    && get_nearest_collider(ColliderRaycastRoot.transform.position, uncliped_pos, out pos))
                {
                    Player.Camera.Position.position = pos;
                }
                else
                {
                    Player.Camera.Position.position = uncliped_pos;
                }
            }
        }

        void update_target_pos()
        {
            // Target = CameraTarget + Height up + side offset + Distance backward along the view.
            // The side offset is lerped from -Offset to +Offset by SideRate, so SideRate 0.5 gives
            // none and 1 gives +Offset to the right.
            target_pos = CameraTarget.position
                        + Vector3.up * Player.Camera.Settings.Height
                        + Player.Camera.Direction.right * Mathf.Lerp(-Player.Camera.Settings.Offset, Player.Camera.Settings.Offset, Surround.SideRate)
                        + Player.Camera.Direction.forward * -Player.Camera.Settings.Distance;
        }

        bool get_nearest_collider(Vector3 from, Vector3 to, out Vector3 clip_position)
        {
            // Clip points are recomputed around the destination before each of the four rays is
            // cast toward one of them.
            Player.Camera.UpdateClipPlanePoints(to);
            clip_position = Vector3.zero;

            for (int i = 0; i < 4; ++i)
            {
                RaycastCameraClipPoint(from, i);
            }

            // Slot 0 now holds the nearest hit of the four rays. Reordering is harmless because
            // every slot is rewritten each call.
            Array.Sort(top_hits, rayHitComparer);

            if (top_hits[0].distance == float.MaxValue)
            {
                return false;
            }

            Vector3 direction = (to - from).normalized;

            // The nearest hit distance, measured along a clip-point ray, is applied along the
            // root-to-destination line, then shifted by ClipOffset.
            clip_position = from + direction * (top_hits[0].distance + ClipOffset);

            return true;
        }
        /// <summary>
        /// Shared buffer; RaycastNonAlloc stores at most 10 hits and drops the rest.
        /// </summary>
        RaycastHit[] hits_10 = new RaycastHit[10];
        void RaycastCameraClipPoint(Vector3 from, int clip_point_index)
        {
            Vector3 clip_point = Player.Camera.ClipPlanePoints[clip_point_index];
            Vector3 ray_to = clip_point - from;
            int hits = Physics.RaycastNonAlloc(
                            from,
                            ray_to.normalized,
                            hits_10,
                            Vector3.Distance(from, clip_point),
                            ClipLayerMask.value);
            if (hits == 0)
            {
                top_hits[clip_point_index].distance = float.MaxValue;
            }
            else
            {
                // Only the first hits entries belong to this cast, so the sort is limited to them.
                Array.Sort(hits_10, 0, hits, rayHitComparer);
                top_hits[clip_point_index] = hits_10[0];
            }
        }        

        /// <summary>
        /// Offsets the camera and the smoothed position by the same amount from source to target,
        /// so a jump does not produce a lerp across the gap.
        /// </summary>
        public void Shift(Vector3 source, Vector3 target)
        {
            Vector3 offset_cam_root = Player.Camera.Position.transform.position - source;
            Vector3 offset_cam_target = uncliped_pos - source;

            Player.Camera.transform.position = target + offset_cam_root;
            uncliped_pos = target + offset_cam_target;
        }
    }
}
