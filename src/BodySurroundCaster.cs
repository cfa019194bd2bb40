/*
 * Raycasts from this object every physics step to find whether the space behind the camera is free
 * and which side is blocked. It exposes the result through BackFree and SideRate. Hits on trigger
 * colliders or on colliders tagged "Enemy" count as free space.
 */
using UnityEngine;

namespace Oblerio {
    public class BodySurroundCaster : MonoBehaviour {
        public Vector3 LeftVector;
        public Vector3 RightVector;
        public float BackVectorShortMagnitude;
        public float BackVectorLongMagnitude;
        public float SideRateRestoreSpeed = 0.1f;
        public LayerMask CastLayerMask;

        [HideInInspector]
        public Transform CameraDirection;
        [HideInInspector]
        public bool BackFree;
        [HideInInspector]
        public bool RightSide = true;
        [HideInInspector]
        public float SideRate = 1f;

        private void Update () {
            // SideRate climbs back toward 1 over time. At the default 0.1 per second, recovery
            // from 0 takes about ten seconds, and the last step may pass 1 slightly.
            if (SideRate < 1f) SideRate += Time.deltaTime * SideRateRestoreSpeed;
        }

        private void FixedUpdate () {
            // The back ray is short while the back is free and long while it is blocked, which
            // gives hysteresis. For example, with short 1 and long 2, an obstacle 1.5 units back
            // keeps whichever state was already set.
            Vector3 left = transform.TransformDirection(LeftVector);
            Vector3 right = transform.TransformDirection(RightVector);
            RaycastHit hit;

            // --- BACK

            BackFree = !raycast(-CameraDirection.forward, BackFree ? BackVectorShortMagnitude : BackVectorLongMagnitude);

            // --- RIGHT

            bool right_hit = !raycast(right, right.magnitude);
            // right_hit is false when the right ray struck a solid collider. That case forces
            // SideRate to 0 and skips the left check, so a blocked right side wins over a blocked
            // left side.
            if (!right_hit) {
                SideRate = 0f;
                return;
            }

            // --- LEFT

            bool left_hit = !raycast(left, left.magnitude);
            // This is reached only when the right side is open; a solid hit on the left then sets
            // SideRate to 1 at once.
            if (!left_hit) {
                SideRate = 1f;
                return;
            }
        }

        private bool raycast (Vector3 direction, float magnitude) {
            RaycastHit hit;
            bool course_hit = Physics.Raycast(transform.position, direction, out hit, magnitude, CastLayerMask.value);
            if (!course_hit || hit.collider.isTrigger || hit.collider.CompareTag("Enemy")) return false;
            return true;
        }
    }

}
