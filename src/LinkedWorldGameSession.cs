/*
 * Moves the player between rooms kept in separate, additively loaded scenes, while this session's
 * scene stays loaded. Once both the local player body and the camera have spawned, the first room
 * loads. Each room calls RoomLoaded, which subscribes to its exits. On an exit, the player's
 * offset and rotation are saved, the screen fades out, the old room unloads and the target room
 * loads. RoomLoaded then places the player at the matching door and fades back in.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class LinkedWorldGameSession : GameSession
    {
        private string next_door_name;
        private string prev_room_name;

        private Vector3 player_delta;
        private Vector3 prev_door_exit_trigger_pos;
        private Quaternion player_rot;
        private LinkedWorldRoom current_room;
        private PlayerCamera camera;
        
        public event Action<LinkedWorldRoom> OnRoomLoaded;
        
        protected override void Awake()
        {
            base.Awake();
            CameraSpawn.OnCameraSpawn(OnCameraSpawn);
        }

        private void OnCameraSpawn(PlayerCamera camera)
        {
            this.camera = camera;
            ready();
        }

        protected override void OnPlayerBodySpawn(LocalPlayer player)
        {
            base.OnPlayerBodySpawn(player);
            ready();
        }

        private void ready()
        {
            // The two spawn callbacks may arrive in either order, so the first room loads only
            // once both are present.
            if (camera != null && Player != null)
            {
                prev_room_name = "Room1";
                SceneManager.LoadScene("LinkedWorld-Room1", LoadSceneMode.Additive);
            }
        }

        public void RoomLoaded(LinkedWorldRoom room)
        {
            current_room = room;
            current_room.OnExit += Room_OnExit;
            // Null only for the first room, which leaves the player where they spawned.
            if (next_door_name != null)
            {
                LinkedWorldDoor door = current_room.Doors[next_door_name];
                // Example: leaving 1 m to the left of the exit trigger places the player 1 m to
                // the left of the target door's enter point.
                Player.transform.position = door.EnterPoint.position + player_delta;
                Player.transform.rotation = player_rot;
                Player.AlignCamera.Shift(prev_door_exit_trigger_pos, door.EnterPoint.position);
                Fade.FadeIn();
            }

            if (OnRoomLoaded != null)
            {
                OnRoomLoaded(current_room);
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
                Debug.Log("Unload: " + prev_room_name);
                // Scene names are the room name with a LinkedWorld- prefix.
                SceneManager.UnloadScene("LinkedWorld-" + prev_room_name);
                prev_room_name = door.Target.Room;
                Debug.Log("GoTo: " + door.Target.Room + " | " + next_door_name);
                SceneManager.LoadScene("LinkedWorld-" + door.Target.Room, LoadSceneMode.Additive);
            });
        }
    }
}
