/*
 * Gathers the local player's components and switches the body between visible, playable and hidden
 * states. Awake caches sibling components and registers for the camera spawn, which is what fills
 * Camera. ShowBody re-enables the collider, model, shooting and movement, raises OnRespawn and
 * sends a reliable respawn message with the current position. HideBody and Pause stop movement and
 * shooting. Player is the base class, whose Velocity defaults to zero.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

namespace Oblerio
{
    public class LocalPlayer : Player {
        public Collider BodyCollider;
        public Transform BodyModel;
        
        [HideInInspector]
        public Rigidbody Rigidbody;
        [HideInInspector]
        public LocalPlayerMove Move;
        [HideInInspector]
        public PlayerHealth Health;
        [HideInInspector]
        public WeaponManagerLocal Shoot;
        [HideInInspector]
        public PlayerCamera Camera;
        [HideInInspector]
        public TeamPlayer Team;
        [HideInInspector]
        public AlignCamera AlignCamera;

        /// <summary>
        /// Reports the rigidbody's real velocity, unlike the zero default on Player.
        /// </summary>
        public override Vector3 Velocity {
            get {
                return Rigidbody.velocity;
            }
        }

        public event Action<Player> OnRespawn;
        
        protected override void Awake() {
            base.Awake();
            Rigidbody = GetComponent<Rigidbody>();
            Move = GetComponent<LocalPlayerMove>();
            Health = GetComponent<PlayerHealth>();
            Shoot = GetComponent<WeaponManagerLocal>();
            Team = GetComponent<TeamPlayer>();
            AlignCamera = GetComponent<AlignCamera>();
            
            // Camera stays null until this callback runs, so Pause, which reads Camera.Aim,
            // depends on it having arrived.
            FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);
        }

        void OnCameraSpawn(PlayerCamera cam) {
            Camera = cam;
        }
        
        public void ShowBody() {
            BodyCollider.enabled = true;
            BodyModel.gameObject.SetActive(true);
            Shoot.Resume();
            // Passing false re-enables LocalPlayerMove without clearing any of its state.
            Move.Stop(false);
            GetComponent<Rigidbody>().WakeUp();

            if (OnRespawn != null) {
                OnRespawn(this);
            }

            var writer = net.InitWriter(NetworkMessageType.PlayerRespawn);
            writer.Write(transform.position);
            net.SendReliable(writer);
        }
        
        public void HideBody() {
            BodyCollider.enabled = false;
            BodyModel.gameObject.SetActive(false);

            Move.Stop(true);
            Shoot.Stop();
            GetComponent<Rigidbody>().Sleep();
        }
        
        public void Pause() {
            Move.Stop(true);
            Shoot.Stop();
            Camera.Aim.gameObject.SetActive(false);
        }
    }

    public class Player : NetworkComponent {
        public Transform EnemyTarget;

        public virtual Vector3 Velocity {
            get {
                return Vector3.zero;
            }
        }
    }
}
