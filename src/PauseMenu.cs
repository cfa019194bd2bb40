/*
 * Drives a pause menu whose child objects form the menu UI and whose own camera replaces the
 * player camera while paused. Awake hides every child, hooks the pause camera spawn and prepares
 * AlignMenuCamera. Start captures the local player, the player camera and the Pause and Back input
 * actions. Update calls Toggle on a pause press, a back press while paused, or Escape outside the
 * editor, with a short-press rule under PlatformInfo.IsGearVR. The toggle coroutine flips
 * in_pause, raises OnStateChanged and sets GameTime.Scale to 0 or 1. Unless time_only is set, it
 * also swaps cameras and menu visibility.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Oblerio
{
    public class PauseMenu : MonoBehaviour
    {
        private float escape_key_down_time;
        public float LongPressDelay = 0.75f;
        public CameraSpawn CameraSpawner;

        protected bool in_pause;
        protected LocalPlayer player;
        protected PlayerCamera player_camera;
        protected PlayerInputAction pause_action;
        protected PlayerInputAction back_action;
        protected AlignMenuCamera AlignCamera;

        public event Action<bool> OnStateChanged;
        
        void Awake ()
        {
            for (var i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(false);

            CameraSpawner.OnSpawn(OnPauseCameraSpawn);

            AlignCamera = GetComponent<AlignMenuCamera>();
            AlignCamera.enabled = false;
            AlignCamera.CameraSpawn = CameraSpawner;
        }

        void Start ()
        {
            PlayerBodySpawn.OnLocalPlayerSpawn(OnPlayerBodySpawned);
            CameraSpawn.OnCameraSpawn(OnPlayerCameraSpawn);

            pause_action = PlayerInput.GetAction("Pause");
            back_action = PlayerInput.GetAction("Back");
        }

        void OnPlayerBodySpawned (LocalPlayer player)
        {
            this.player = player;
        }

        void OnPauseCameraSpawn (PlayerCamera cam)
        {
            cam.transform.SetParent(transform, false);
            // The pause camera starts inactive unless the menu is already paused when it spawns.
            cam.gameObject.SetActive(in_pause);
        }

        void OnPlayerCameraSpawn (PlayerCamera player_camera)
        {
            this.player_camera = player_camera;
        }

        void Update ()
        {
            // && binds tighter than ||, so Back counts only while paused, and the Escape branch is
            // skipped in the editor and under IsGearVR.
            if (pause_action != null && pause_action.WasPressed 
                || in_pause && back_action != null && back_action.WasPressed
                || !Application.isEditor && !PlatformInfo.IsGearVR && Input.GetKeyDown(KeyCode.Escape))
            {
                Toggle(false);
            }
            else if (PlatformInfo.IsGearVR)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // An Escape press records a deadline LongPressDelay seconds ahead; a press at
                    // 10.0 s gives 10.75 s. Releasing before the deadline toggles, and a longer
                    // hold does nothing here.
                    escape_key_down_time = Time.realtimeSinceStartup + LongPressDelay;
                }
                else if (Input.GetKeyUp(KeyCode.Escape))
                {
                    if (Time.realtimeSinceStartup < escape_key_down_time)
                    {
                        Toggle(false);
                    }
                }
            }
        }

        public void Toggle (bool time_only)
        {
            StartCoroutine(toggle(time_only));
        }

        protected virtual IEnumerator toggle (bool time_only)
        {
            in_pause = !in_pause;
            StateChanged();

            if (in_pause)
            {
                GameTime.Scale = 0f;

                if (!time_only)
                {
                    player_camera.gameObject.SetActive(false);

                    for (var i = 0; i < transform.childCount; i++)
                        transform.GetChild(i).gameObject.SetActive(true);

                    AlignCamera.enabled = true;
                }
                
                // Recentring waits one frame after the menu is shown.
                yield return null;

                reset_pause_cam();
            }
            else
            {
                GameTime.Scale = 1f;

                if (!time_only)
                {
                    for (var i = 0; i < transform.childCount; i++)
                        transform.GetChild(i).gameObject.SetActive(false);

                    AlignCamera.enabled = false;

                    player_camera.gameObject.SetActive(true);
                }
            }

            yield return null;
        }

        protected void reset_pause_cam ()
        {
            VRTools.Recenter();
        }

        protected void StateChanged ()
        {
            if (OnStateChanged != null)
                OnStateChanged(in_pause);
        }

    }
}
