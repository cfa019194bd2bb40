/*
 * Enemy that moves toward MoveTarget through its Rigidbody and, separately in Update, turns to
 * face that target.
 */
using UnityEngine;

/*
Летает по траектории до цели. В сторону игрока не направлен.
*/

namespace Oblerio {
    public class Enemy06 : Enemy {
        public Transform MoveTarget;
        public float MoveSpeed;
        public float RotateSpeed;

        private Rigidbody rb;

        protected override void Start () {
            base.Start();
            rb = GetComponent<Rigidbody>();
        }

        private void FixedUpdate () {
            Vector3 dif = MoveTarget.position - transform.position;
            float dist = dif.magnitude;

            // MoveSpeed is a distance per physics step, not per second. Clamping by the remaining
            // distance prevents overshoot: speed 0.5 with 0.3 left moves exactly 0.3.
            rb.MovePosition(transform.position + dif.normalized * Mathf.Min(MoveSpeed, dist));
        }

        private void Update () {
            Vector3 position = transform.position;
            Vector3 target = MoveTarget.position;
            // RotateSpeed is in degrees per second.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target - position), RotateSpeed * Time.deltaTime);
        }

    }

}
