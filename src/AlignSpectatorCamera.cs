/*
 * Places the spectator camera received from a CameraSpawn callback. It uses the player-camera
 * scheme: a first-person fallback when the back is blocked, and otherwise a smoothed target behind
 * CameraTarget clipped against colliders. Only one of the four clip-point rays is cast per frame,
 * cycling the index, while the other three slots keep earlier results. With auto-rotation set,
 * camera input is disabled while this component is enabled, and the camera turns toward this
 * object's rotation. Update needs the spawn callback to have supplied the camera and Surround
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class AlignSpectatorCamera : MonoBehaviour
    {
        public Transform CameraTarget;
        public CameraColliderRaycastRoot ColliderRaycastRoot;
        public Transform FirstPersonPosition;
        public Renderer BodyRenderer;
        public bool FixedHeight;

        public float ClipOffset;
        public LayerMask ClipLayerMask;

        BodySurroundCaster Surround;
        PlayerCamera camera;

        RayHitComparer rayHitComparer;

        int clip_point_index;
        bool first_person_view;

        Vector3 target_pos = Vector3.up;
        Vector3 gyro_shift = Vector3.zero;

        /// <summary>
        /// Keeps the closest accepted hit; Reset returns it to no hit at distance float.MaxValue.
        /// </summary>
        public class NearestHit
        {
            public bool has_hit = false;
            public Vector3 point = Vector3.zero, normal = Vector3.zero;
            public float distance = float.MaxValue;

            public void Reset()
            {
                has_hit = false;
                point = Vector3.zero;
                normal = Vector3.zero;
                distance = float.MaxValue;
            }

            public bool Set(RaycastHit hit)
            {
                // Accepts only nearer, solid hits not tagged Player or Enemy; with 5 stored, a
                // solid hit at 3 replaces it, while one at 6 returns false.
                if (hit.distance < distance
                    && !hit.collider.isTrigger
                    && !hit.collider.CompareTag("Player")
                    && !hit.collider.CompareTag("Enemy"))
                {
                    has_hit = true;
                    point = hit.point;
                    normal = hit.normal;
                    distance = hit.distance;
                    return true;
                }
                return false;
            }
        }
        

        public class RayHitComparer : IComparer<RaycastHit>
        {
            public int Compare(RaycastHit x, RaycastHit y)
            {
                return x.distance.CompareTo(y.distance);
            }
        }

        RaycastHit[] top_hits = new RaycastHit[4];
        Vector3 unclipped_pos = Vector3.zero;

        void Awake()
        {
            var camera_spawn = FindObjectOfType<CameraSpawn>();
            // Requires a CameraSpawn in the scene; the callback fills camera and Surround.
            camera_spawn.OnSpawn(OnPlayerCameraSpawn);
        }

        void Start()
        {
            rayHitComparer = new RayHitComparer();
            // float.MaxValue marks a clip-point slot as having no hit.
            top_hits[0].distance = float.MaxValue;
            top_hits[1].distance = float.MaxValue;
            top_hits[2].distance = float.MaxValue;
            top_hits[3].distance = float.MaxValue;
        }

        void OnPlayerCameraSpawn(PlayerCamera camera)
        {
            this.camera = camera;
            Surround = GetComponentInChildren<BodySurroundCaster>();
            Surround.CameraDirection = camera.Direction;
        }

        void OnEnable()
        {
            // Before the camera arrives nothing is toggled, so input keeps its state.
            if (camera != null && camera.Settings.AutoRotateSpectator) camera.DisableInput();
        }

        void OnDisable()
        {
            if (camera != null && camera.Settings.AutoRotateSpectator) camera.EnableInput();
        }

        NearestHit nearest_hit = new NearestHit();

        void Update ()
        {
            if (!Surround.BackFree)
            {
                if (first_person_view)
                {
                    camera.Position.position = FirstPersonPosition.position;
                }
                else
                {
                    // The step is clamped to 20 units per second until within 0.1 of the head
                    // position.
                    camera.Position.position += Vector3.ClampMagnitude(FirstPersonPosition.position - camera.Position.position, Time.deltaTime * 20);
                    if (Vector3.Distance(camera.Position.position, FirstPersonPosition.position) <= 0.1f)
                    {
                        first_person_view = true;
                        BodyRenderer.enabled = false;
                    }
                }
            }
            else
            {
                first_person_view = false;
                BodyRenderer.enabled = true;

                float gyro_magnitude = 1;

                if (CameraTarget != null && CameraTarget.gameObject.activeInHierarchy)
                {
                    update_target_pos();
                }

                // Lerps from the camera's current, possibly clipped, position, so smoothing
                // resumes from where clipping left it.
                unclipped_pos = Vector3.Lerp(camera.Position.position, target_pos, Time.deltaTime * camera.Settings.Speed * gyro_magnitude);

                Vector3 pos;

                if (ColliderRaycastRoot != null
                    && ColliderRaycastRoot.gameObject.activeInHierarchy
                    && get_nearest_collider(ColliderRaycastRoot.transform.position, unclipped_pos, out pos))
                {
                    camera.Position.position = pos;
                }
                else
                {
                    camera.Position.position = unclipped_pos;
                }
            }

            if (camera.Settings.AutoRotateSpectator)
            {
                camera.Direction.localRotation = Quaternion.identity;
                // Resetting Direction leaves the rig's rotation in charge; unscaled time keeps it
                // turning while the time scale is 0.
                camera.transform.rotation = Quaternion.Lerp(camera.transform.rotation, transform.rotation, Time.unscaledDeltaTime * 2);
            }
        }

        void update_target_pos()
        {
            // Target = CameraTarget + Height up + side offset lerped by SideRate + Distance
            // backward along the view.
            target_pos = CameraTarget.position
                       + Vector3.up * camera.Settings.Height
                       + camera.Direction.right * Mathf.Lerp(-camera.Settings.Offset, camera.Settings.Offset, Surround.SideRate)
                       + camera.Direction.forward * camera.Settings.Distance * -1;
        }

        bool get_nearest_collider(Vector3 from, Vector3 to, out Vector3 clip_position)
        {
            camera.UpdateClipPlanePoints(to);
            clip_position = Vector3.zero;

            // One ray per frame, so an obstacle can take up to four frames to be seen or
            // forgotten.
            Vector3 clip_point = camera.ClipPlanePoints[clip_point_index];

            Vector3 ray_to = clip_point - from;
            var hits = Physics.RaycastAll(from, ray_to.normalized, Vector3.Distance(from, clip_point), ClipLayerMask.value);
            if (hits.Length == 0)
            {
                top_hits[clip_point_index].distance = float.MaxValue;
            }
            else
            {
                System.Array.Sort(hits, rayHitComparer);
                // After sorting, hits[0] is this ray's nearest hit.
                top_hits[clip_point_index] = hits[0];
            }

            // The nearest of all four slots; slots without hits stay at float.MaxValue.
            float nearest = Mathf.Min(Mathf.Min(top_hits[0].distance, top_hits[1].distance), Mathf.Min(top_hits[2].distance, top_hits[3].distance));
            // Cycles 0, 1, 2, 3, 0.
            if (clip_point_index == 3)
            {
                clip_point_index = 0;
            }
            else
            {
                clip_point_index++;
            }

            if (nearest == float.MaxValue)
            {
                return false;
            }

            Vector3 direction = (to - from).normalized;

            // Pulled in along the root-to-destination line by the nearest distance plus
            // ClipOffset.
            clip_position = from + direction * (nearest + ClipOffset);

            return true;
        }
    }
}
