// The online jobs J42-J47: the client's scenes against the match server stand-in run in-process, with a
// bare socket as the other device (the second screen, the tournament's operator, a player online).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblerio.Tests
{
    public class OnlineTests : ServerScene
    {
        // The other device joins a room of the mode: its client id and the room id.
        (int, int) Peer(GameMode mode)
        {
            Peer();
            Send(NetworkMessageType.ClientInfo, "0.6.0", "peer", -1, -1L, "");
            // The first int of the ClientInfo reply is kept as the peer's client id, which J43
            // matches in the rooms listing.
            int id = Next(NetworkMessageType.ClientInfo).ReadInt32();
            Send(NetworkMessageType.JoinRoom, 1, mode, -1, 0);
            var joined = Next(NetworkMessageType.JoinRoom);
            // The first int of the JoinRoom reply is read only to move past it; the second int is
            // the room id that is returned.
            joined.ReadInt32();
            return (id, joined.ReadInt32());
        }

        /// <summary>
        /// The peer joins SecondScreen1 before the scene loads. With a 2 by 2 LevelSize the session
        /// builds 4 platforms, named by strings such as "10" and "01". The EnterPlatform message
        /// the peer receives carries 1, true and "10", the same name looked up below for the flip.
        /// </summary>
        [Fact]
        public void J42_The_second_screen_sees_the_player_on_a_platform_and_flips_and_holds_platforms()
        {
            server.Start(Port);
            Peer(GameMode.SecondScreen1);
            Put<TpsStandalonePlayerInput>();
            var session = Session().gameObject.AddComponent<SecondScreenGameSession>();
            spawn.transform.position = new Vector3(5, 0, 5);
            session.PlatformPrefab = Resources.Load<GameObject>("SecondScreenPlatform");
            session.PlatformsRoot = new GameObject("Platforms").transform;
            session.LevelSize = new Vector2(2, 2);
            Load();
            var enter = Next(NetworkMessageType.EnterPlatform);
            Assert.Equal(new object[] { 1, true, "10" }, new object[] { enter.ReadInt32(), enter.ReadBoolean(), enter.ReadString() });
            Assert.Equal(GameMode.SecondScreen1, server.Rooms.Single().Mode);
            Assert.Equal(4, session.PlatformsRoot.childCount);

            var flipped = session.PlatformsRoot.Find("10").GetComponent<SecondScreenPlatform>();
            Send(NetworkMessageType.ClickPlatform, 1, "10");
            // The flip sent by ClickPlatform is seen as the collider turning off and then back on.
            // Afterwards the platform's up vector points down, with y equal to -1 to 3 places.
            Run(() => !flipped.Collider.enabled);
            Run(() => flipped.Collider.enabled);
            Assert.Equal(-1f, flipped.transform.up.y, 3);
            var held = session.PlatformsRoot.Find("01").GetComponent<SecondScreenPlatform>();
            Send(NetworkMessageType.HoldPlatform, 1, "01");
            // HoldPlatform and ReleasePlatform are checked through the shared material's name:
            // PlatformHold while held, then PlatformRelease after the release.
            Run(() => held.Model.sharedMaterial.name == "PlatformHold");
            Send(NetworkMessageType.ReleasePlatform, 1, "01");
            Run(() => held.Model.sharedMaterial.name != "PlatformHold");
            Assert.Equal("PlatformRelease", held.Model.sharedMaterial.name);
        }

        /// <summary>
        /// No server is started here. A 12 by 12 level must give 144 children, counted two frames
        /// after Load.
        /// </summary>
        [Fact]
        public void J42_A_level_twelve_platforms_a_side_gets_all_its_platforms()
        {
            Put<TpsStandalonePlayerInput>();
            var session = Session().gameObject.AddComponent<SecondScreenGameSession>();
            session.PlatformPrefab = Resources.Load<GameObject>("SecondScreenPlatform");
            session.PlatformsRoot = new GameObject("Platforms").transform;
            session.LevelSize = new Vector2(12, 12);
            Load();
            Frames(2);
            Assert.Equal(144, session.PlatformsRoot.childCount);
        }

        /// <summary>
        /// Only the red button gets a TournamentSetupTeamButton, set to Team1. The setup text and
        /// the other two buttons are bare objects that the menu only needs to show or hide.
        /// </summary>
        TournamentSetup Setup()
        {
            Put<TpsStandalonePlayerInput>();
            var setup = Put<TournamentSetup>();
            setup.SetupText = new GameObject("SetupText");
            setup.RedButton = new GameObject("Red");
            setup.RedButton.AddComponent<TournamentSetupTeamButton>().TeamID = RoomObjectID.Team1;
            setup.BlueButton = new GameObject("Blue");
            setup.SpecButton = new GameObject("Spec");
            Load();
            return setup;
        }

        /// <summary>
        /// A team-based CaptureTheFlag1 scene with a TournamentManager and a disabled
        /// SpectateManager. The server is started just before this Load, after Setup's scene has
        /// already loaded.
        /// </summary>
        PlayersManager TournamentScene()
        {
            Put<MatchStandardHudCanvasSpawner>();
            Put<MatchWaitCanvasSpawner>();
            var players = Session();
            players.TeamBased = true;
            players.gameObject.AddComponent<CaptureTheFlag1GameSession>();
            players.gameObject.AddComponent<SpectateManager>().enabled = false;
            players.gameObject.AddComponent<TournamentManager>();
            server.Start(Port);
            Load();
            return players;
        }

        /// <summary>
        /// Holding T for one frame shows the team buttons and hides the setup text. Clicking red
        /// saves Team1 under TournamentSetup.Team and returns to MainMenu. In the tournament scene
        /// that saved team shows the red wait box, and there is no local player until the
        /// operator's start command.
        /// </summary>
        [Fact]
        public void J43_Tournament_setup_picks_a_team_and_the_operator_starts_extends_and_stops_the_match()
        {
            var setup = Setup();
            Input.SetKey(KeyCode.T, true);
            Frames(1);
            Input.SetKey(KeyCode.T, false);
            Assert.True(setup.RedButton.activeSelf && !setup.SetupText.activeSelf);
            setup.RedButton.GetComponent<MenuButton>().Click();
            Frames(1);
            Assert.Equal((int)RoomObjectID.Team1, PlayerPrefs.GetInt("TournamentSetup.Team"));
            Assert.Equal("MainMenu", Game.ActiveScene);

            var players = TournamentScene();
            MatchWaitCanvas wait = null;
            Run(() => (wait = Object.FindObjectOfType<MatchWaitCanvas>()) != null && wait.canvas.enabled);
            Assert.True(wait.RedTeamMessageBox.activeSelf);
            Assert.False(wait.BlueTeamMessageBox.activeSelf || wait.SpecTeamMessageBox.activeSelf);
            Assert.Null(players.LocalPlayer);

            var (b, room) = Peer(GameMode.CaptureTheFlag1);
            server.Command("rooms");
            // The rooms listing gives the room's mode and then its clients in join order: this
            // client first, then the peer.
            Assert.Equal("Room " + room + " CaptureTheFlag1: " + players.Manager.Connection.ClientID + " " + b, Log.Last());
            var hud = Object.FindObjectOfType<MatchStandardHudCanvas>();
            // Starting with 90 seconds, the HUD is awaited at 1:28. "time 30" then sets it to
            // 0:30, and stop leaves it at 0:00 for at least 120 more frames.
            server.Command("start " + room + " 90");
            Run(() => hud.TimeText.text == "1:28");
            Assert.False(wait.canvas.enabled);
            Assert.Equal(RoomObjectID.Team1, players.LocalPlayer.Team.TeamID);
            var spawned = Next(NetworkMessageType.PlayerSpawn);
            // The peer is told of the spawn with 1 and the local player's network UID.
            Assert.Equal(new[] { 1, players.LocalPlayer.net.UID }, new[] { spawned.ReadInt32(), spawned.ReadInt32() });
            server.Command("time " + room + " 30");
            Run(() => hud.TimeText.text == "0:30");
            server.Command("stop " + room + " 0");
            Run(() => hud.TimeText.text == "0:00");
            Frames(120);
            Assert.Equal("0:00", hud.TimeText.text);
        }

        /// <summary>
        /// A saved SpectatorTeam makes Setup log skip_setup: True within 190 frames without any key
        /// press, and the wait canvas shows the spectator box.
        /// </summary>
        [Fact]
        public void J43_A_saved_spectator_skips_setup_and_the_camera_follows_a_player_once_the_match_starts()
        {
            PlayerPrefs.SetInt("TournamentSetup.Team", (int)RoomObjectID.SpectatorTeam);
            Setup();
            Frames(190);
            Assert.Contains("LoadGame: SpectatorTeam skip_setup: True", Log);

            var players = TournamentScene();
            Run(() => Object.FindObjectOfType<MatchWaitCanvas>()?.SpecTeamMessageBox.activeSelf == true);
            var (b, room) = Peer(GameMode.CaptureTheFlag1);
            var target = new Vector3(0, 0, 20);
            // The peer spawns at (0, 0, 20) on Team2. The camera's distance to that point is
            // recorded before StartMatch, so the final check can require less than half of it.
            Send(NetworkMessageType.PlayerSpawn, 1, b, target, (int)RoomObjectID.Team2);
            Run(() => players.Players.ContainsKey(b));
            var camera = Object.FindObjectOfType<PlayerCamera>();
            float far = Vector3.Distance(camera.Position.position, target);
            Send(NetworkMessageType.StartMatch, 1, 90f);
            var aligner = players.Players[b].PlayerBody.GetComponent<AlignSpectatorCamera>();
            Run(() => aligner.enabled);
            Frames(120);
            // As a spectator the client has no aim and no local player; the camera follows the
            // peer's body through its AlignSpectatorCamera.
            Assert.False(camera.Aim.gameObject.activeSelf);
            Assert.Null(players.LocalPlayer);
            Assert.True(Vector3.Distance(camera.Position.position, target) < far / 2);
        }

        /// <summary>
        /// The client connects through a first Load. A second Load adds the invite canvas and the
        /// pause menu's counter, which after 70 frames must read 0 online with both the invite and
        /// the counter hidden.
        /// </summary>
        [Fact]
        public void J44_Invite_and_pause_menu_count_players_online_and_holding_Click_joins_their_room()
        {
            server.Start(Port);
            Put<ClientManagerSpawner>();
            Put<TpsStandalonePlayerInput>();
            Load();
            var connection = Object.FindObjectOfType<Connection>();
            Run(() => connection.IsConnected);
            Put<CameraSpawn>();
            Put<InviteToMultiplayerSpawner>();
            var pause = Put<PauseMenuMultiplayerState>(typeof(StartGameButton));
            pause.CountText = new GameObject("Count").AddComponent<Text>();
            pause.CountText.text = "# online";
            pause.Elements = new MaskableGraphic[] { pause.CountText };
            Load();
            Frames(70);
            var invite = Object.FindObjectOfType<InviteToMultiplayerCanvas>();
            Assert.False(invite.Canvas.enabled || pause.CountText.enabled);
            Assert.Equal("0 online", pause.CountText.text);

            // The first room's mode has no scene to load (GameModeInfo has no entry), so the click joins the next.
            server.Rooms.Add(new GameServer.Room { ID = 50, Mode = GameMode.TeamDeathMatch1 });
            // Once the peer is in DeathMatch1, the invite and the counter show one player online.
            // Holding Click then moves this client into the peer's room and its DeathMatch01
            // scene.
            var (b, room) = Peer(GameMode.DeathMatch1);
            Run(() => invite.Canvas.enabled);
            Assert.Equal("Players online:1", invite.Text.text);
            Assert.Equal("1 online", pause.CountText.text);
            Assert.True(pause.CountText.enabled && pause.GetComponent<StartGameButton>().enabled);
            Input.SetButton("Click", true);
            Run(() => Game.ActiveScene == "DeathMatch01");
            Input.SetButton("Click", false);
            Assert.Equal("DeathMatch01", Game.ActiveScene);
            Assert.Equal(room, ClientManager.State.RoomID);
        }

        /// <summary>
        /// The first DeviceHealth line must appear between 5 and 5.2 seconds after Load and carry
        /// this client's id and a battery level of 100.
        /// </summary>
        [Fact]
        public void J46_DeviceHealthMonitor_reports_the_battery_to_the_server_every_five_seconds()
        {
            server.Start(Port);
            Put<ClientManagerSpawner>();
            Put<RoomManager>();
            Put<DeviceHealthMonitor>(typeof(GameSessionNetworkObject));
            Load();
            float start = Time.time;
            Run(() => Log.Any(l => l.StartsWith("DeviceHealth: ")));
            Assert.InRange(Time.time - start, 5f, 5.2f);
            Assert.Contains("DeviceHealth: " + Object.FindObjectOfType<Connection>().ClientID + " '' 100", Log);
        }

        /// <summary>
        /// The spawner alone yields no OculusPlatform after one frame. The component, once added
        /// directly, is refused its entitlement and within two frames switches to the
        /// OculusEntitlementsError scene.
        /// </summary>
        [Fact]
        public void J47_OculusPlatform_is_refused_its_entitlement_and_loads_the_error_scene()
        {
            Add<OculusPlatformSpawner>();
            Frames(1);
            Assert.Null(Object.FindObjectOfType<OculusPlatform>());
            Add<OculusPlatform>();
            Frames(2);
            Assert.Equal("OculusEntitlementsError", Game.ActiveScene);
            Assert.Contains("[Oculus Platform stand-in] entitlement refused: the user is not entitled to this application", Log);
        }
    }
}
