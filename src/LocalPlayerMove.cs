/*
 * Drives the local player's rigidbody from input and the camera's view. Update latches jump
 * presses and, while net.manager is set, sends a predicted position and yaw every 0.1 s of
 * unscaled time. FixedUpdate copies the movement axes and camera axes into the shared InputState,
 * then runs ground_check, update_rigidbody and update_animation in that order. ground_check sets
 * IsGrounded, the ground normal and any moving platform, which update_rigidbody reads in the same
 * step; it also reports grounded changes by event and by network message. Stop, DisableInput and
 * ResetJumpPower let other components suspend or reset movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System;

namespace Oblerio
{
    public class LocalPlayerMove : PlayerMove {
        /// <summary>
        /// Per-step input shared between Update and FixedUpdate; jump is set in Update and cleared
        /// at the end of update_rigidbody, so a press made between physics steps is kept until the
        /// next step.
        /// </summary>
        class InputState
        {
            public Vector2 vector_raw = Vector2.zero, vector = Vector2.zero;
            public bool jump, run;
            public Vector3 forward = Vector3.zero, right = Vector3.zero, up = Vector3.zero;
            public float rotation_y;
        }

        public Animator Model;
        public Rigidbody Rigidbody;
        
        [SerializeField]
        LayerMask GroundedLayerMask;
        
        [SerializeField]
        float Speed = 600, RunSpeed = 1;
        [SerializeField]
        float InitJumpPower  = 2;
        [SerializeField]
        float JumpSpeed  = 35;
        [SerializeField]
        float JumpSpeedDown = 35;
        [SerializeField]
        float FallSpeed  = 35;

        [SerializeField]
        float SphereCastExt = 0.1f;
        
        [SerializeField]
        float Gravity = 2;
        [SerializeField]
        float RemoteLerpRate = 15;
        
        [SerializeField]
        float ClientToServerSyncInterval = 0.05f;

        [SerializeField]
        float JumpAnimationScale = 1.6f;
        [SerializeField]
        float JumpAnimationSpeed = 2;
        [SerializeField]
        float LandAnimationScale = 0.6f;
        [SerializeField]
        float LandAnimationSpeed = 2;

        /// <summary>
        /// Time.time of the last step spent grounded; a jump is accepted while Time.time is within
        /// was_grounded_time_limit of it.
        /// </summary>
        float was_grounded_time = 0;
        [SerializeField]
        float was_grounded_time_limit = 5;
        
        float sync_pos_timeout = 0;

        InputState input = new InputState();

        bool enable_input = true;
        
        PlayerInputAction jump_action, run_action, move_horizontal, move_vertical;

        LocalPlayer root;
        Transform body_transform;

        CapsuleCollider capsule;
        Vector3 ground_normal = Vector3.zero;

        /// <summary>
        /// Vertical speed added while airborne: reset to InitJumpPower whenever grounded without a
        /// jump, set to JumpSpeed on a jump, then lowered on each airborne step.
        /// </summary>
        float jump_power = 0;
        Vector3 sphereCastShift;

        [HideInInspector]
        public bool DisableBodyRotation;

        /// <summary>
        /// Rigidbody of a MovingPlatform-tagged collider being stood on, or null; its velocity is
        /// added to the player's so the player rides along.
        /// </summary>
        Rigidbody platform = null;

        Transform model_transform;

        public event Action<bool> IsGroundedChanged;
        
        // Use this for initialization
        protected override void Awake() {
            base.Awake();
            // The body can be a different object from this one, so the sphere cast and animation
            // use its transform.
            body_transform = Rigidbody.transform;
            root = GetComponent<LocalPlayer>();
            model_transform = transform.FindChild("Model");
        }
        void Start () {
            net = GetComponent<NetworkObject>();
            jump_action = PlayerInput.GetAction("Jump");
            run_action = PlayerInput.GetAction("Run");
            move_horizontal = PlayerInput.GetAxis("MoveHorizontal");
            move_vertical = PlayerInput.GetAxis("MoveVertical");
            capsule = Rigidbody.GetComponent<CapsuleCollider>();
            // Shifts the ground cast along the body's local z to match the capsule's center.
            sphereCastShift = new Vector3(0, 0, capsule.center.z);
        }
        
        // Update is called once per frame
        void Update () {
            // The Time.timeScale check keeps presses made while paused from being latched.
            if (enable_input && jump_action.WasPressed && !input.jump && Time.timeScale > 0) {
                input.jump = true;
            }
            
            if (net.manager != null) {
                sync_pos_timeout -= Time.unscaledDeltaTime;
                if (sync_pos_timeout <= 0) {
                    sync_pos_timeout = 0.1f;
                    var writer = net.InitWriter(NetworkMessageType.PlayerPosition);
                    // Sends where the body will be 0.1 s ahead at its current velocity, which is
                    // one send interval; for example, at (0,0,0) moving at (10,0,0), the position
                    // (1,0,0) is sent.
                    writer.Write(transform.position + Rigidbody.velocity * 0.1f);
                    writer.Write(transform.rotation.eulerAngles.y);
                    net.SendReliable(writer);
                }
            }
        }
        void FixedUpdate() {
            // When input is disabled or no camera exists yet, the previous InputState is reused as
            // it is.
            if (enable_input && root.Camera != null) {
                input.vector_raw = new Vector2(move_horizontal.Value, move_vertical.Value);
                
                // Keeps diagonal input from being faster: (1,1) becomes about (0.71,0.71).
                if (input.vector_raw.magnitude > 1)
                {
                    input.vector_raw.Normalize();
                }
                
                // Closes half the gap each step, so going from 0 to 1 reads 0.5, 0.75, then 0.875.
                input.vector = Vector2.Lerp(input.vector, input.vector_raw, 0.5f );
                input.run = run_action.IsPressed;

                input.forward = root.Camera.Direction.forward;
                input.right = root.Camera.Direction.right;
                input.up = root.Camera.Direction.up;
                
                input.rotation_y = root.Camera.Direction.rotation.eulerAngles.y;
            }
            
            ground_check();
            
            update_rigidbody(input);
            
            // Platform velocity is removed so that riding a platform does not drive the walk
            // animation.
            update_animation(platform == null ? Rigidbody.velocity : Rigidbody.velocity - platform.velocity);
        }

        void ground_check() {
            var grounded_before = IsGrounded;
            
            RaycastHit hit;
            // The sphere starts half the capsule height above the body origin, shifted by the
            // rotated center offset, and sweeps down so its bottom ends 0.1 below the origin; for
            // example, height 2, radius 0.5 and SphereCastExt 0.1 give a sphere radius of 0.6, a
            // start 1 above the origin, and a distance of 1 − 0.6 + 0.1 = 0.5.
            var ray_pos = body_transform.position + body_transform.TransformVector(sphereCastShift) + Vector3.up * capsule.height / 2;
            bool grounded = Physics.SphereCast(ray_pos, capsule.radius + SphereCastExt, Vector3.down, out hit, capsule.height / 2 - (capsule.radius + SphereCastExt)+ 0.1f, GroundedLayerMask.value);
            grounded = grounded && !hit.collider.isTrigger;
            if (grounded) {
                ground_normal = hit.normal;
                // Hits on slopes of 60° or steeper count as airborne but keep their normal, so
                // movement is still projected along the steep surface.
                IsGrounded = Vector3.Angle(ground_normal, Vector3.up) < 60;
            } else {
                ground_normal = Vector3.up;
                IsGrounded = false;
            }

            // IsGrounded is only true when the cast hit, and the && order keeps a missed cast from
            // reaching hit.collider.
            if (IsGrounded && hit.collider.CompareTag("MovingPlatform")) {
                platform = hit.collider.GetComponent<Rigidbody>();
            } else {
                platform = null;
            }

            // Passes the vertical speed at touchdown so that landing can skip its squash for soft
            // landings.
            if (!grounded_before && IsGrounded) {
                StartCoroutine(landing(Rigidbody.velocity.y));
            }
            if (IsGrounded != grounded_before && IsGroundedChanged != null) {
                IsGroundedChanged(IsGrounded);
            }

            // Sent unreliably and only on a change; RemotePlayerMove uses it to tighten its
            // smoothing.
            if (IsGrounded != grounded_before && net.manager != null) {
                var writer = net.InitWriter(NetworkMessageType.PlayerGrounded);
                writer.Write(IsGrounded);
                net.SendUnReliable(writer);
            }
        }
        void update_rigidbody(InputState input) {
            // When the camera looks within 10° of straight down or up, its forward has almost no
            // horizontal part, so its up vector (or the negated up) serves as forward instead;
            // looking straight down, the forward (0,−1,0) would flatten to zero and block
            // movement.
            float forward_vert = Vector3.Angle(input.forward, Vector3.down);
            Vector3 forward = input.forward;
            if (forward_vert < 10) {
                forward = input.up;
            } else if (forward_vert > 170) {
                forward = -input.up;
            }
            Vector3 forward_horizontal = new Vector3(forward.x, 0, forward.z).normalized;
            Vector3 right_horizontal = new Vector3(input.right.x, 0, input.right.z).normalized;

            // Speed is scaled by GameTime.Delta, so with Speed 600 and a delta of 0.02, full input
            // gives 12 units per second.
            Vector3 velocity = forward_horizontal * input.vector.y * Speed * GameTime.Delta + right_horizontal * input.vector.x * Speed * GameTime.Delta;
            // Keeps the walking velocity along the ground surface; in the air the normal is up,
            // which leaves the velocity flat.
            velocity = Vector3.ProjectOnPlane(velocity, ground_normal);

            // Checked before was_grounded_time is refreshed below; with the default limit of 5, a
            // jump can start up to 5 s after leaving the ground.
            if (input.jump && Time.time - was_grounded_time < was_grounded_time_limit) {
                jump_power = JumpSpeed;
                velocity += Vector3.up * jump_power;
                StartCoroutine(jumping());
            }

            if (IsGrounded) {
                was_grounded_time = Time.time;
                if (input.run) {
                    velocity *= RunSpeed;
                }
                // Not reset on the jump step, so the JumpSpeed set above carries into the
                // following airborne steps.
                if (!input.jump) {
                    jump_power = InitJumpPower;
                }
            } else {
                // Lowered by JumpSpeedDown while rising and by FallSpeed once at or below zero;
                // for example, 35 with JumpSpeedDown 35 and a delta of 0.02 loses 0.7 per step and
                // turns to falling after 50 steps.
                if (jump_power > 0) {
                    jump_power -= JumpSpeedDown * GameTime.Delta;
                } else {
                    jump_power -= FallSpeed * GameTime.Delta;
                }

                velocity += Vector3.up * jump_power;
            }

            if (platform != null) {
                velocity += platform.velocity;
            }

            // Applying the difference as a VelocityChange makes the velocity equal the target
            // regardless of mass, replacing whatever physics left on it.
            Vector3 force = velocity - Rigidbody.velocity;
            
            Rigidbody.AddForce(force, ForceMode.VelocityChange);

            if (!DisableBodyRotation) {
                Rigidbody.rotation = Quaternion.Euler(0, input.rotation_y, 0);
            }
            
            input.jump = false;

            // Applied after the set above, so the step ends at the target plus gravity times
            // Gravity; the next step's difference cancels it, making it a fixed downward offset
            // rather than a build-up.
            if (!IsGrounded) {
                Rigidbody.AddForce(Physics.gravity * Gravity, ForceMode.VelocityChange);
            }
        }

        public void update_animation(Vector3 velocity) {
            // Body-space velocity divided by 12 feeds the blend parameters; speed reports the
            // squared magnitude only with input or while airborne, so sliding on the ground
            // without input shows idle.
            var speed = body_transform.InverseTransformDirection(velocity) / 12;
            Model.SetFloat("speed", input.vector_raw.sqrMagnitude > 0 || !IsGrounded ? speed.sqrMagnitude : 0);
            Model.SetFloat("direct_speed", speed.z);
            Model.SetFloat("side_speed", speed.x);
        }

        /// <summary>
        /// Stretches the model's y toward JumpAnimationScale 2.5 times faster than it relaxes back;
        /// with JumpAnimationSpeed 2 that is about 0.2 s up and 0.5 s down, after which the scale
        /// is snapped to 1.
        /// </summary>
        IEnumerator jumping() {
            Vector3 scale1 = new Vector3(1, JumpAnimationScale, 1);
            Vector3 scale2 = new Vector3(1, 1, 1);
            for (float i = 0; i < 1; i += Time.deltaTime * JumpAnimationSpeed * 2.5f) {
                model_transform.localScale = Vector3.Lerp(scale2, scale1, i);
                yield return null;
            }
            for (float i = 0; i < 1; i += Time.deltaTime * JumpAnimationSpeed) {
                model_transform.localScale = Vector3.Lerp(scale1, scale2, i);
                yield return null;
            }

            model_transform.localScale = scale2;
        }

        /// <summary>
        /// Only landings with a vertical speed below −5 play the squash toward LandAnimationScale,
        /// timed the same way as jumping.
        /// </summary>
        IEnumerator landing(float force) {
            if (force < -5) {
                
                Vector3 scale1 = new Vector3(1, LandAnimationScale, 1);
                Vector3 scale2 = new Vector3(1, 1, 1);
                for (float i = 0; i < 1; i += Time.deltaTime * LandAnimationSpeed * 2.5f) {
                    model_transform.localScale = Vector3.Lerp(scale2, scale1, i);
                    yield return null;
                }
                for (float i = 0; i < 1; i += Time.deltaTime * LandAnimationSpeed) {
                    model_transform.localScale = Vector3.Lerp(scale1, scale2, i);
                    yield return null;
                }

                model_transform.localScale = scale2;
            }
        }

        /// <summary>
        /// Stopping clears the animator parameters, latched input and velocities, then disables the
        /// component so Update and FixedUpdate stop; Stop(false) only re-enables it.
        /// </summary>
        public void Stop(bool stop) {
            if (stop) {
                Model.SetFloat("speed", 0);
                Model.SetFloat("direct_speed", 0);
                Model.SetFloat("side_speed", 0);
                input.vector = Vector2.zero;
                input.jump = false;
                Rigidbody.velocity = Vector3.zero;
                Rigidbody.angularVelocity = Vector3.zero;
                enabled = false;
            } else {
                enabled = true;
            }
        }
        public void ResetJumpPower() {
            jump_power = InitJumpPower;
        }
        public void EnableInput() {
            enable_input = true;
        }
        /// <summary>
        /// Clears the held input because FixedUpdate stops refreshing it while input is disabled;
        /// camera directions and rotation_y keep their last values.
        /// </summary>
        public void DisableInput() {
            enable_input = false;
            input.jump = false;
            input.run = false;
            input.vector = Vector3.zero;
            input.vector_raw = Vector3.zero;
        }
    }
}
