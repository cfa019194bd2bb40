// The online jobs J42-J47: the client's scenes against the match server stand-in run in-process, with a
// bare socket as the other device (the second screen, the tournament's operator, a player online).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblerio.Tests
{
    public class OnlineTests : Scene, IDisposable
    {
        const int Port = 17787;
        readonly GameServer server = new GameServer();
        readonly List<GameObject> scene = new List<GameObject>();
        readonly List<(NetworkMessageType, NetworkReader)> got = new List<(NetworkMessageType, NetworkReader)>();
        NetworkSocket peer;
        NetworkConnection to_server;
        PlayerBodySpawn spawn;

        // The client listens for broadcasts on a port of its own, away from any other server running.
        public OnlineTests()
        {
            ClientManager.State = new ClientManager.ClientState();
            NetworkConfig.ClientPort = 17792;
            Config.Data = (JSONClass)JSON.Parse("{\"multiplayer\":{\"server_ip\":\"127.0.0.1\",\"server_port\":" + Port + "}}");
        }

        // The server drops the client first, so the monitor's static state does not outlive the test; the
        // first scene is loaded again, so a later NextScene has a scene after it.
        public new void Dispose()
        {
            var connection = Object.FindObjectOfType<Connection>();
            foreach (var id in server.Clients.Keys.ToList())
                NetworkTransport.Disconnect(server.Host, id, out byte error);
            Run(() => connection == null || !connection.IsConnected);
            base.Dispose();
            NetworkTransport.Shutdown();
            Config.Data = null;
            NetworkConfig.ClientPort = 11000;
            SceneManager.LoadScene(0);
            Frames(1);
        }

        // A scene object with T and more components; Load wakes them all as a scene loads.
        T Put<T>(params Type[] more) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            scene.Add(go);
            foreach (var t in more)
                go.AddComponent(t);
            return go.AddComponent<T>();
        }

        void Load()
        {
            scene.ForEach(go => go.active_self = true);
            scene.ForEach(Engine.Activate);
            scene.Clear();
        }

        // The server, the other device and the scene's frames in real time (UDP), until done.
        void Run(Func<bool> done)
        {
            for (int i = 0; i < 900 && !done(); i++)
            {
                server.Update();
                peer?.Update();
                Frames(1);
                Thread.Sleep(2);
            }
        }

        // The other device joins a room of the mode: its client id and the room id.
        (int, int) Peer(GameMode mode)
        {
            peer = new NetworkSocket { SocketPort = 17791, MaximumConnections = 1 };
            peer.OnConnection += c => (to_server = c).OnReceive += (conn, channel, data) =>
            {
                var reader = new NetworkReader((byte[])data.Clone());
                got.Add((reader.ReadMessageType(), reader));
            };
            peer.Start();
            peer.Connect("127.0.0.1", Port);
            Run(() => to_server != null);
            Send(NetworkMessageType.ClientInfo, "0.6.0", "peer", -1, -1L, "");
            int id = Next(NetworkMessageType.ClientInfo).ReadInt32();
            Send(NetworkMessageType.JoinRoom, 1, mode, -1, 0);
            var joined = Next(NetworkMessageType.JoinRoom);
            joined.ReadInt32();
            return (id, joined.ReadInt32());
        }

        void Send(NetworkMessageType type, params object[] values)
        {
            var w = WritersPool.Get(type);
            foreach (var v in values)
                if (v is int i) w.Write(i);
                else if (v is long l) w.Write(l);
                else if (v is float f) w.Write(f);
                else if (v is string s) w.Write(s);
                else if (v is Vector3 p) w.Write(p);
                else w.Write((GameMode)v);
            to_server.Send(peer.ReliableChannelID, w.Release());
        }

        NetworkReader Next(NetworkMessageType type)
        {
            Run(() => got.Any(m => m.Item1 == type));
            var found = got.First(m => m.Item1 == type);
            got.Remove(found);
            return found.Item2;
        }

        PlayersManager MatchScene()
        {
            Put<ClientManagerSpawner>();
            Put<RoomManager>();
            Put<PoolManager>();
            Put<CameraSpawn>();
            spawn = Put<PlayerBodySpawn>();
            spawn.AutoSpawn = false;
            var players = Put<PlayersManager>(typeof(GameSessionNetworkObject));
            players.RemotePlayerPrefab = Resources.Load<GameObject>("RemotePlayer");
            return players;
        }

        [Fact]
        public void J42_The_second_screen_sees_the_player_on_a_platform_and_flips_and_holds_platforms()
        {
            server.Start(Port);
            Peer(GameMode.SecondScreen1);
            Put<TpsStandalonePlayerInput>();
            var session = MatchScene().gameObject.AddComponent<SecondScreenGameSession>();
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
            Run(() => !flipped.Collider.enabled);
            Run(() => flipped.Collider.enabled);
            Assert.Equal(-1f, flipped.transform.up.y, 3);
            var held = session.PlatformsRoot.Find("01").GetComponent<SecondScreenPlatform>();
            Send(NetworkMessageType.HoldPlatform, 1, "01");
            Run(() => held.Model.sharedMaterial.name == "PlatformHold");
            Send(NetworkMessageType.ReleasePlatform, 1, "01");
            Run(() => held.Model.sharedMaterial.name != "PlatformHold");
            Assert.Equal("PlatformRelease", held.Model.sharedMaterial.name);
        }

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

        PlayersManager TournamentScene()
        {
            Put<MatchStandardHudCanvasSpawner>();
            Put<MatchWaitCanvasSpawner>();
            var players = MatchScene();
            players.TeamBased = true;
            players.gameObject.AddComponent<CaptureTheFlag1GameSession>();
            players.gameObject.AddComponent<SpectateManager>().enabled = false;
            players.gameObject.AddComponent<TournamentManager>();
            server.Start(Port);
            Load();
            return players;
        }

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
            Assert.Equal("Room " + room + " CaptureTheFlag1: " + players.Manager.Connection.ClientID + " " + b, Log.Last());
            var hud = Object.FindObjectOfType<MatchStandardHudCanvas>();
            server.Command("start " + room + " 90");
            Run(() => hud.TimeText.text == "1:28");
            Assert.False(wait.canvas.enabled);
            Assert.Equal(RoomObjectID.Team1, players.LocalPlayer.Team.TeamID);
            var spawned = Next(NetworkMessageType.PlayerSpawn);
            Assert.Equal(new[] { 1, players.LocalPlayer.net.UID }, new[] { spawned.ReadInt32(), spawned.ReadInt32() });
            server.Command("time " + room + " 30");
            Run(() => hud.TimeText.text == "0:30");
            server.Command("stop " + room + " 0");
            Run(() => hud.TimeText.text == "0:00");
            Frames(120);
            Assert.Equal("0:00", hud.TimeText.text);
        }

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
            Send(NetworkMessageType.PlayerSpawn, 1, b, target, (int)RoomObjectID.Team2);
            Run(() => players.Players.ContainsKey(b));
            var camera = Object.FindObjectOfType<PlayerCamera>();
            float far = Vector3.Distance(camera.Position.position, target);
            Send(NetworkMessageType.StartMatch, 1, 90f);
            var aligner = players.Players[b].PlayerBody.GetComponent<AlignSpectatorCamera>();
            Run(() => aligner.enabled);
            Frames(120);
            Assert.False(camera.Aim.gameObject.activeSelf);
            Assert.Null(players.LocalPlayer);
            Assert.True(Vector3.Distance(camera.Position.position, target) < far / 2);
        }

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
