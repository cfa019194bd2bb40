/*
 * Shows a canvas in front of the player camera while the room connection is down and hides it
 * while connected. Start attaches the canvas to the camera once it spawns and listens for the
 * player joining a room. After joining, it waits until the room's client is ready, takes the
 * room's Connection and subscribes to its connect and disconnect events. OnDisable removes those
 * handlers, so a disabled component stops reacting.
 */
using UnityEngine;

namespace Oblerio
{
    public class ConnectingToServerCanvas : MonoBehaviour
    {
        Canvas canvas;

        Connection Connection;

        public float DistanceToCamera = 20f;

        void Start ()
        {
            canvas = GetComponent<Canvas>();

            FindObjectOfType<CameraSpawn>().OnSpawn(OnCameraSpawn);

            var players_manager = FindObjectOfType<PlayersManager>();
            players_manager.OnJoinedToRoom += OnJoinedToGame;
        }

        void OnCameraSpawn (PlayerCamera cam)
        {
            transform.SetParent(cam.Direction, false);
            transform.localPosition = new Vector3(0f, 0f, DistanceToCamera);
            transform.localRotation = Quaternion.identity;
        }

        void OnJoinedToGame ()
        {
            canvas.enabled = false;

            var room = FindObjectOfType<RoomManager>();
            room.OnClientReady(() =>
                {
                    Connection = room.Connection;
                    // OnEnable already ran while Connection was still null, so it is called by
                    // hand here to subscribe now; later enable cycles subscribe again through
                    // Unity.
                    OnEnable();
                });
        }

        void OnEnable ()
        {
            if (Connection != null)
            {
                Connection.OnConnect += Connection_OnConnect;
                Connection.OnDisconnect += Connection_OnDisconnect;
            }
        }

        void OnDisable ()
        {
            if (Connection != null)
            {
                Connection.OnConnect -= Connection_OnConnect;
                Connection.OnDisconnect -= Connection_OnDisconnect;
            }
        }

        void Connection_OnConnect ()
        {
            canvas.enabled = false;
        }

        void Connection_OnDisconnect ()
        {
            canvas.enabled = true;
        }

    }
}
