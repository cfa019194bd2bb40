/*
 * Links rooms by replacing the whole scene on each move, staying alive across loads with
 * DontDestroyOnLoad. Each loaded room calls RoomLoaded, which registers for that scene's player
 * and camera spawns. Once both exist, Ready is invoked a moment later. When the player arrives
 * through a door, Ready places them at the target door's enter point with the saved offset and
 * rotation and fades in. On an exit the player's pose is saved and the screen fades out. The
 * camera and player references are then cleared before the next room replaces the scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class LinkedWorldGameSession1 : GameSession
    {
        private string next_door_name;

        private Vector3 player_delta;
        private Vector3 prev_door_exit_trigger_pos;
        private Quaternion player_rot;
        private LinkedWorldRoom current_room;
        private PlayerCamera camera;
        
        public event Action<LinkedWorldRoom> OnRoomLoaded;
        
        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
            SceneManager.LoadScene("LinkedWorld-Room1");
        }

        public void RoomLoaded(LinkedWorldRoom room)
        {
            current_room = room;
            PlayerBodySpawn.OnLocalPlayerSpawn(OnPlayerBodySpawn);
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
            room.OnExit += Room_OnExit;
            if (OnRoomLoaded != null)
            {
                OnRoomLoaded(current_room);
            }
        }

        private void OnCameraSpawn(PlayerCamera camera)
        {
            this.camera = camera;
            if (next_door_name != null)
            {
                // When arriving through a door, the screen stays black until Ready fades it in.
                Fade.TurnBlack();
            }

            if (Player != null)
            {
                Invoke("Ready", 0.1f);
            }
        }

        protected override void OnPlayerBodySpawn(LocalPlayer player)
        {
            base.OnPlayerBodySpawn(player);
            if (camera != null)
            {
                Invoke("Ready", 0.1f);
            }
        }

        private void Ready()
        {
            if (camera != null && Player != null && next_door_name != null)
            {
                LinkedWorldDoor door = current_room.Doors[next_door_name];
                Player.transform.position = door.EnterPoint.position + player_delta;
                Player.transform.rotation = player_rot;
                Player.AlignCamera.Shift(prev_door_exit_trigger_pos, door.EnterPoint.position);
                Fade.FadeIn();
            }
        }

        private void Room_OnExit(LinkedWorldRoom room, LinkedWorldDoor door)
        {
            room.OnExit -= Room_OnExit;
            next_door_name = door.Target.Door;
            player_delta = Player.transform.position - door.ExitTrigger.transform.position;
            player_rot = Player.transform.rotation;
            prev_door_exit_trigger_pos = door.ExitTrigger.transform.position;
            Fade.FadeOut(() =>
            {
                this.camera = null;
                // Cleared so that Ready waits for the new scene's player and camera instead of
                // acting on the old ones.
                Player = null;
                Debug.Log("GoTo: " + door.Target.Room + " | " + next_door_name);
                SceneManager.LoadScene("LinkedWorld-" + door.Target.Room);
            });
        }
    }
}
