/*
 * Camera tests that build spawners and players in code, drive Input axes and buttons over a number
 * of frames, and then check the camera type, position and aim and the log. Some tests change the
 * static GameConfig camera type and put it back once their frames have run.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Oblerio.Tests
{
    public class CameraTests : Scene
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test in this class starts with a
        /// TpsStandalonePlayerInput added.
        /// </summary>
        public CameraTests()
        {
            Add<TpsStandalonePlayerInput>();
        }

        // A player as the LocalPlayer prefab would hold it: the camera follows CameraTarget.
        static LocalPlayer Player()
        {
            var go = new GameObject("Player");
            go.SetActive(false);
            var player = go.AddComponent<LocalPlayer>();
            var align = go.AddComponent<AlignCamera>();
            align.CameraTarget = go.transform;
            align.FirstPersonPosition = go.transform;
            align.BodyRenderer = go.AddComponent<MeshRenderer>();
            new GameObject("Surround").AddComponent<BodySurroundCaster>().transform.SetParent(go.transform);
            go.SetActive(true);
            return player;
        }

        [Fact]
        public void J14_MouseLook_turns_by_the_saved_sensitivity_and_GamePadLook_by_its_mode()
        {
            var mouse = new GameObject("Mouse");
            mouse.AddComponent<SmoothMouse>();
            mouse.AddComponent<MouseLook>();
            // Twenty frames with Mouse X at 1 give a yaw of 30.5 degrees. The ten frames after
            // ChangeSensitivity(1) add 36.4 more. Sensitivity and axis are put back only after
            // those frames, so they leave the checked yaw as it is.
            Input.SetAxis("Mouse X", 1);
            Frames(20);
            Assert.Equal(30.5f, mouse.transform.eulerAngles.y, 2);
            MouseSettings.ChangeSensitivity(1);
            Assert.Equal(0.6f, PlayerPrefs.GetFloat("Settings.MouseSensitivity"), 4);
            Frames(10);
            MouseSettings.ChangeSensitivity(-1);
            Input.SetAxis("Mouse X", 0);
            Assert.Equal(30.5f + 36.4f, mouse.transform.eulerAngles.y, 2);

            var pad = new GameObject("Pad").AddComponent<GamePadLook>();
            pad.YawTarget = pad.PitchTarget = pad.transform;
            pad.Sensitivity = 90;
            // With Sensitivity 90 and the axis at 1, sixty frames give a yaw of 90 degrees. After
            // ToggleSettings changes the mode to Constant, sixty more frames add only 45, reaching
            // 135.
            Input.SetAxis("LookHorizontal", 1);
            Frames(60);
            Assert.Equal(90f, pad.transform.eulerAngles.y, 1);
            GamePadLook.ToggleSettings();
            Frames(60);
            Input.SetAxis("LookHorizontal", 0);
            Assert.Equal(135f, pad.transform.eulerAngles.y, 1);
            Assert.Equal(GamePadLook.RotateMode.Constant, GamePadLook.GetSettings());
        }

        [Fact]
        public void J15_CameraSpawn_spawns_the_configured_camera_that_follows_the_player_and_aims()
        {
            var spawn = Add<CameraSpawn>();
            spawn.transform.position = new Vector3(0, 3, -4);
            var player = Player();
            Frames(2);

            var cam = Assert.IsType<StandardPlayerCamera>(player.Camera);
            Assert.Same(cam.GetComponent<Camera>(), Camera.main);
            Assert.Empty(Log);

            // After 300 frames the camera is expected within 0.05 of (11, 1, -4), 1 right of, 1
            // above and 4 behind the player at (10, 0, 0).
            player.transform.position = new Vector3(10, 0, 0);
            Frames(300);
            Assert.True(Vector3.Distance(new Vector3(11, 1, -4), cam.transform.position) < 0.05f, cam.transform.position.ToString());

            // A unit box centred at z 6 has its near face at 5.5, which is 9.5 ahead of the camera
            // at z -4. Both the aim point's local z and its distance are checked against that 9.5.
            new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(11, 1, 6);
            Frames(1);
            Assert.Equal("Wall", Aim.AimedObjectName);
            Assert.Equal(9.5f, cam.Aim.transform.localPosition.z, 1);
            Assert.Equal(9.5f, Vector3.Distance(cam.transform.position, cam.Aim.transform.position), 1);

            var align = player.GetComponent<AlignCamera>();
            align.FirstPersonPosition = new GameObject("Head").transform;
            align.FirstPersonPosition.position = new Vector3(10, 1.5f, 0);
            var surround = player.GetComponentInChildren<BodySurroundCaster>();
            // Mask 1 selects layer 0. With both back vectors at 2, the collider 1.5 behind the
            // player is within reach, so the camera is expected at the Head position with the body
            // renderer hidden.
            surround.CastLayerMask = 1;
            surround.BackVectorShortMagnitude = surround.BackVectorLongMagnitude = 2;
            new GameObject("Back").AddComponent<BoxCollider>().transform.position = new Vector3(10, 0, -1.5f);
            Frames(30);
            Assert.False(align.BodyRenderer.enabled);
            Assert.Equal(align.FirstPersonPosition.position, cam.transform.position);
        }

        [Fact]
        public void J15_Mobile_and_Auto_types_spawn_their_prefabs_and_scene_params_and_SwitchFPS_take_the_camera()
        {
            // GameConfig.Data is static, so the camera type is saved here and put back after the
            // frames, ahead of the asserts that follow.
            var type = GameConfig.Data.CameraType;
            GameConfig.Data.CameraType = CameraSpawn.CameraType.Mobile;
            Add<CameraSpawn>();
            Add<CameraSceneParams>().HDR = true;
            // Built inactive so that SwitchFPS, AlignCamera and LocalPlayerMove with its Rigidbody
            // are all set up before activation. The mobile camera is then expected to take Head as
            // its parent and to switch AlignCamera and the body renderer off.
            var fps = new GameObject("Fps");
            fps.SetActive(false);
            var swap = fps.AddComponent<SwitchFPS>();
            swap.FirstPersonPosition = new GameObject("Head").transform;
            swap.BodyRenderer = swap.WeaponRenderer = fps.AddComponent<MeshRenderer>();
            var align = fps.AddComponent<AlignCamera>();
            var move = fps.AddComponent<LocalPlayerMove>();
            move.Rigidbody = fps.AddComponent<Rigidbody>();
            move.enabled = false;
            fps.SetActive(true);
            Frames(1);

            var cam = Assert.IsType<MobilePlayerCamera>(Object.FindObjectOfType<PlayerCamera>());
            Assert.True(cam.GetComponent<MouseLook>().InvertGamepadY);
            Assert.True(cam.GetComponent<Camera>().hdr);
            Assert.Same(swap.FirstPersonPosition, cam.transform.parent);
            Assert.False(align.enabled || swap.BodyRenderer.enabled);
            Assert.True(move.DisableBodyRotation);

            // Two spawners of the Auto type are expected to give two CardboardPlayerCameras but
            // only one Cardboard between them.
            GameConfig.Data.CameraType = CameraSpawn.CameraType.Auto;
            Add<CameraSpawn>();
            Add<CameraSpawn>();
            Frames(1);
            GameConfig.Data.CameraType = type;
            Assert.Equal(2, Object.FindObjectsOfType<CardboardPlayerCamera>().Length);
            Assert.Single(Object.FindObjectsOfType<Cardboard>());
        }

        [Fact]
        public void J15_AlignSpectatorCamera_is_free_one_round_of_its_clip_points_after_the_wall_is_gone()
        {
            Add<CameraSpawn>();
            Frames(1);
            var body = new GameObject("Body");
            body.SetActive(false);
            var align = body.AddComponent<AlignSpectatorCamera>();
            align.CameraTarget = align.FirstPersonPosition = body.transform;
            align.BodyRenderer = body.AddComponent<MeshRenderer>();
            align.ClipLayerMask = 1;
            align.ColliderRaycastRoot = new GameObject("Root").AddComponent<CameraColliderRaycastRoot>();
            align.ColliderRaycastRoot.transform.position = Vector3.up;
            new GameObject("Surround").AddComponent<BodySurroundCaster>().transform.SetParent(body.transform);
            body.SetActive(true);
            // The raycast root is at (0, 1, 0) and the wall's near face is at z -1.5. So while the
            // wall stands, the camera is expected between 1 and 2 from the root.
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.size = new Vector3(10, 10, 1);
            wall.transform.position = new Vector3(0, 1, -2);
            Frames(120);
            var cam = Object.FindObjectOfType<PlayerCamera>().transform;
            float clipped = Vector3.Distance(Vector3.up, cam.position);
            Assert.InRange(clipped, 1f, 2f);
            // Five frames after the wall is destroyed, one more frame must take the camera over
            // 0.03 farther from the root, so it is still moving out.
            Object.Destroy(wall.gameObject);
            Frames(5);
            float free = Vector3.Distance(Vector3.up, cam.position);
            Frames(1);
            Assert.True(Vector3.Distance(Vector3.up, cam.position) > free + 0.03f);
        }

        [Fact]
        public void J15_CameraSpawn2_spawns_the_prefab_of_its_Type_and_hands_it_to_OnSpawn()
        {
            var go = new GameObject("CameraSpawn2");
            go.SetActive(false);
            var spawn = go.AddComponent<CameraSpawn2>();
            spawn.Type = CameraSpawn2.CameraType.Standart;
            spawn.StandartPrefab = Resources.Load<GameObject>("StandardCamera");
            spawn.CardboardHeadPrefab = Resources.Load<GameObject>("CardboardCamera");
            spawn.CardboardManagerPrefab = Resources.Load<GameObject>("CardboardCameraManager");
            go.SetActive(true);
            PlayerCamera got = null;
            // The callback is registered after activation but before any frame runs, and it
            // receives the spawned StandardPlayerCamera. The Standart type spawns no Cardboard.
            spawn.OnSpawn(c => got = c);
            Frames(1);
            Assert.IsType<StandardPlayerCamera>(got);
            Assert.Null(Object.FindObjectOfType<Cardboard>());
        }

        [Fact]
        public void J16_Recenter_on_start_and_by_gaze_reloads_the_scene_and_screenshot_saves_a_file()
        {
            var type = GameConfig.Data.CameraType;
            GameConfig.Data.CameraType = CameraSpawn.CameraType.Auto;
            Add<CameraSpawn>();
            Add<CardboardRecenter>();
            Add<TakeScreenshot>();
            var gaze = new GameObject("Restart");
            gaze.transform.position = new Vector3(0, 0, 5);
            gaze.AddComponent<BoxCollider>();
            // The gaze target stands 5 ahead with a collider and an Image filled to 0. After 150
            // more frames the test expects a second recenter and the target gone, since a
            // single-mode load destroys root objects not kept on load.
            gaze.AddComponent<Image>().fillAmount = 0;
            gaze.AddComponent<RestartCalibration>();
            Frames(2);
            GameConfig.Data.CameraType = type;
            Assert.IsType<CardboardPlayerCamera>(Object.FindObjectOfType<PlayerCamera>());
            Assert.Single(Log, "[Cardboard stand-in] head tracking recentered");

            Input.SetButton("Screenshot", true);
            Frames(1);
            Input.SetButton("Screenshot", false);
            // "Save Screenshot: " is 17 characters, so Substring(17) leaves the file path. The
            // stub writes a 1x1 PNG there, and the test deletes it.
            string file = Log.Find(l => l.StartsWith("Save Screenshot: ")).Substring(17);
            Assert.True(File.Exists(file));
            File.Delete(file);

            Frames(150);
            Assert.Equal(2, Log.FindAll(l => l.Contains("recentered")).Count);
            // In Unity, == on an Object also reports a destroyed object as null, which a plain
            // reference check would not.
            Assert.True(gaze == null);
        }
    }
}
