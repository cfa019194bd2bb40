/*
 * Base for all player camera types. Start measures the child camera's near clip plane, and
 * UpdateClipPlanePoints uses those sizes to place a rectangle of four points around a given
 * position in the plane of the Direction transform, drawing debug lines between them. Subclasses
 * override Start to adjust the camera and override EnableInput and DisableInput, which do nothing
 * here.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio {
    public abstract class PlayerCamera : MonoBehaviour
    {
        public Transform Direction;
        public Transform Position;
        public Aim Aim;
        [HideInInspector] public AlignCameraSettings Settings;
        [HideInInspector] public float NearClipPlane;
        [HideInInspector] public float Height;
        [HideInInspector] public float Width;
        [HideInInspector] public Vector3[] ClipPlanePoints = new Vector3[4];

        protected virtual IEnumerator Start () {
            ReadCamParams();
            yield return null;
        }

        protected void ReadCamParams () {
            Settings = GetComponent<AlignCameraSettings>();
            var camera = GetComponentInChildren<Camera>();
            var halfFOV = (camera.fieldOfView / 2) * Mathf.Deg2Rad;
            // Half-height of the near plane, nearClipPlane * tan(fov/2): fov 60 and near 0.3 give
            // about 0.173; with aspect 16:9 Width becomes 0.308, then 0.616 after doubling, and
            // Height 0.242 after the 1.4 factor.
            Height = camera.nearClipPlane * Mathf.Tan(halfFOV);
            Width = camera.aspect * Height;
            NearClipPlane = camera.nearClipPlane;
            Width *= 2f;
            Height *= 1.4f;
        }

        public void UpdateClipPlanePoints (Vector3 pos) {

            // The points sit at ±Width along right and ±Height along up from pos, so the rectangle
            // is 2*Width wide and 2*Height tall; the other three points are built from this first
            // one.
            var tl = ClipPlanePoints[0] = pos + Direction.right * Width - Direction.up * Height;
            var tr = ClipPlanePoints[1] = tl + Direction.right * (-Width*2);
            var bl = ClipPlanePoints[2] = tl + Direction.up *  (Height * 2);
            var br = ClipPlanePoints[3] = bl + Direction.right * (-Width * 2);

            // Draws a line for every pair of points, which covers both the edges and the
            // diagonals.
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < 4; j++) {
                    Debug.DrawLine(ClipPlanePoints[i], ClipPlanePoints[j]);
                }
            }

        }

        public virtual void EnableInput () {

        }

        public virtual void DisableInput () {

        }
    }
}
