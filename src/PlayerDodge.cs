/*
 * Performs a dodge on the Dodge action. The coroutine disables LocalPlayerMove, stashes and zeroes
 * the rigidbody's velocities, pushes the body along the input direction, and keeps pooled trails
 * following TrailPoints for Speed seconds. It then restores the velocities and re-enables
 * movement. is_ready blocks a new dodge until the player is grounded again, either through
 * IsGroundedChanged or through the check after Interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Oblerio
{
    public class PlayerDodge : MonoBehaviour {
        public float Speed;
        public float Distance;
        public float Interval;
        
        public ForceMode ForceMode;
        
        public Transform[] TrailPoints;

        PlayerInputAction dodge_action, move_horizontal, move_vertical;

        LocalPlayerMove move;

        bool in_progress = false;
        bool is_ready = true;

        Vector3 velocity;
        Vector3 angular;
        
        // Use this for initialization
        void Start () {
            dodge_action = PlayerInput.GetAction("Dodge");
            move_horizontal = PlayerInput.GetAxis("MoveHorizontal");
            move_vertical = PlayerInput.GetAxis("MoveVertical");

            move = GetComponent<LocalPlayerMove>();
            move.IsGroundedChanged += IsGroundedChanged;
        }
        
        // Update is called once per frame
        void Update () {
            if (is_ready && dodge_action.WasPressed) {
                is_ready = false;
                StartCoroutine(exec_dodge());
            }
        }

        void IsGroundedChanged(bool is_grounded) {
            if (is_grounded && !is_ready) {
                is_ready = true;
            }
        }

        IEnumerator exec_dodge() {
            // Disabling the move component stops its FixedUpdate, so ground_check and velocity
            // control pause and no grounded events fire during the dodge.
            move.enabled = false;
            velocity = move.Rigidbody.velocity;
            angular = move.Rigidbody.angularVelocity;
            move.Rigidbody.velocity = Vector3.zero;
            move.Rigidbody.angularVelocity = Vector3.zero;
            
            var trails = (DodgeTrails)PoolManager.Pool("DodgeTrails", Vector3.zero, Quaternion.identity, Speed + 0.1f);
            // Trails and TrailPoints pair by index, so TrailPoints needs at least as many entries
            // as Trails.
            for (int i = 0; i < trails.Trails.Length; i++) {
                trails.Trails[i].transform.position = TrailPoints[i].position;
            }

            // Axes are read in body space: no input dodges forward, and (1,0,1) becomes about
            // (0.71,0,0.71) before TransformDirection turns it into world space.
            Vector3 move_dir = new Vector3(move_horizontal.Value, 0, move_vertical.Value);

            float magnitude = move_dir.magnitude;

            if (magnitude == 0) {
                move_dir = Vector3.forward;
            } else {
                move_dir.Normalize();
            }
            
            move_dir = transform.TransformDirection(move_dir);
            
            move.Rigidbody.AddForce(move_dir * Distance, ForceMode);
            
            // Counts down from Speed by frame time, so the trails follow for roughly Speed
            // seconds.
            for (float i = Speed; i >= 0; i -= Time.deltaTime) {
                for (int j = 0; j < trails.Trails.Length; j++) {
                    trails.Trails[j].transform.position = TrailPoints[j].position;
                }
                yield return null;
            }

            move.Rigidbody.velocity = velocity;
            move.Rigidbody.angularVelocity = angular;
            
            move.enabled = true;
            move.ResetJumpPower();

            yield return new WaitForSeconds(Interval);

            if (move.IsGrounded) {
                is_ready = true;
            }
        }
    }
}
