/*
 * Moves a remote player's copy from network messages. OnPlayerPosition stores the received
 * position and yaw as RemoteCurrent, keeps the previous values in RemotePrev, and drives the
 * animator. OnPlayerGrounded sets IsGrounded. Update then smooth-damps the rigidbody toward
 * RemoteCurrent.position and lerps its rotation at RemoteLerpRate.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class RemotePlayerMove : PlayerMove
    {
        public Animator Model;

        public float RemoteLerpRate = 15;
        public float SmoothDampRate = 0.2f;
        public float PredictionRate = 0.2f;

        Vector3 SmoothDampVelocity = Vector3.zero;
        
        public class RemoteState
        {
            public Vector3 position = Vector3.zero;
            public Vector3 velocity = Vector3.zero;
            public Quaternion rotation = Quaternion.identity;

            public void CopyFrom(RemoteState from)
            {
                position = from.position;
                rotation = from.rotation;
                velocity = from.velocity;
            }
        }

        [HideInInspector]
        public RemoteState RemoteCurrent = new RemoteState();
        [HideInInspector]
        public RemoteState RemotePrev = new RemoteState();

        bool grounded_now = false;

        Rigidbody rigidbody;

        // Use this for initialization
        void Start () {
            net.AddMessageHandler(NetworkMessageType.PlayerPosition, OnPlayerPosition);
            net.AddMessageHandler(NetworkMessageType.PlayerGrounded, OnPlayerGrounded);
            // Targets start at the spawn pose so the body stays put until the first message
            // arrives.
            RemoteCurrent.position = transform.position;
            RemoteCurrent.rotation = transform.rotation;
            RemotePrev.CopyFrom(RemoteCurrent);
            rigidbody = GetComponent<Rigidbody>();
        }
        
        // Update is called once per frame
        void Update () {
            // grounded_now is cleared every Update, so the quarter smoothing time (for example,
            // 0.05 for a rate of 0.2) applies only on the frame after a grounded message.
            var position = Vector3.SmoothDamp(transform.position, RemoteCurrent.position, ref SmoothDampVelocity, grounded_now ? SmoothDampRate / 4: SmoothDampRate);
            var rotation = Quaternion.Lerp(transform.rotation, RemoteCurrent.rotation, RemoteLerpRate * Time.deltaTime);
            rigidbody.MovePosition(position);
            rigidbody.MoveRotation(rotation);
            
            grounded_now = false;
        }
        
        void OnPlayerPosition(PlayerInfo pi, NetworkMessageType type, NetworkReader reader) {
            RemotePrev.CopyFrom(RemoteCurrent);
            
            RemoteCurrent.position = reader.ReadVector3();
            RemoteCurrent.rotation = Quaternion.Euler(0, reader.ReadSingle(), 0);
            // Velocity is the step between two messages times 12, and the animator divides by 12
            // again, so a step of 0.5 gives a speed of 0.5 in body space.
            RemoteCurrent.velocity = (RemoteCurrent.position - RemotePrev.position) * 12;
            
            var speed = transform.InverseTransformDirection(RemoteCurrent.velocity) / 12;
            // speed drops to 0 once the body is within 0.2 of the new target.
            Model.SetFloat("speed", Vector3.Distance(RemoteCurrent.position, transform.position) > 0.2f ? speed.sqrMagnitude : 0);
            Model.SetFloat("direct_speed", speed.z);
            Model.SetFloat("side_speed", speed.x);
        }
        
        void OnPlayerGrounded(PlayerInfo pi, NetworkMessageType type, NetworkReader reader) {
            IsGrounded = reader.ReadBoolean();
            grounded_now = IsGrounded;
        }
    }
}
