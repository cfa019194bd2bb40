// The match jobs J38-J41 and J45: the client's multiplayer scenes against the match server stand-in run
// in-process, with a bare socket as the other player.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Id = Oblerio.RoomObjectID;
using Msg = Oblerio.NetworkMessageType;
using Object = UnityEngine.Object;

namespace Oblerio.Tests
{
    public class MatchTests : ServerScene
    {
        /// <summary>
        /// Set by Match and read by Joined, Peer and the tests.
        /// </summary>
        PlayersManager players;

        public MatchTests()
        {
            // WinScore 1 makes a single kill or flag delivery end the match. Delay is used later
            // when taken pickups return.
            server.WinScore = 1;
            server.Delay = 100;
            server.Start(Port);
        }

        // A multiplayer scene with the session T on a floor.
        T Match<T>(bool teams = false, params Type[] more) where T : MultiplayerGameSession
        {
            // Checks first so that a test calling Match twice adds the input once.
            if (Object.FindObjectOfType<TpsStandalonePlayerInput>() == null)
                Put<TpsStandalonePlayerInput>();
            // The extra component types come first, with T last.
            players = Session(more.Append(typeof(T)).ToArray());
            // The local player spawns at z = -10, clear of the test's objects.
            spawn.transform.position = new Vector3(0, 0, -10);
            Put<BoxCollider>().size = new Vector3(100, 1, 100);
            players.TeamBased = teams;
            return players.GetComponent<T>();
        }

        LocalPlayer Joined()
        {
            // Loads the scene, then waits until the local player exists.
            Load();
            Run(() => players.LocalPlayer != null);
            return players.LocalPlayer;
        }

        // The other player joins a room of the mode and spawns at pos: its client id.
        int Peer(GameMode mode, Id team, Vector3 pos = default)
        {
            Peer();
            // The reply to ClientInfo carries the peer's client id, read below.
            Send(Msg.ClientInfo, "0.6.0", "peer", -1);
            int id = Next(Msg.ClientInfo).ReadInt32();
            // Joins room 1 in the given mode and team.
            Send(Msg.JoinRoom, 1, mode, -1, (int)team);
            Next(Msg.JoinRoom);
            Send(Msg.PlayerSpawn, 1, id, pos, (int)team);
            // Waits until this client's PlayersManager knows the peer, then runs one frame more.
            Run(() => players.Players.ContainsKey(id));
            Frames(1);
            return id;
        }

        [Fact]
        public void J38_The_local_players_kill_wins_the_deathmatch_and_the_match_starts_again()
        {
            Match<DeathMatch1GameSession>();
            Put<MatchResultCanvasSpawner>();
            var local = Joined();
            int b = Peer(GameMode.DeathMatch1, Id.Team1, new Vector3(5, 0, 5));
            var canvas = Object.FindObjectOfType<MatchResultCanvas>();

            // The local player's hit on the other one, then its death: the server gives the win to the hitter.
            var remote = players.Players[b].PlayerBody.GetComponent<RemotePlayer>();
            // The local hit lets the server credit the peer's death, sent next, to the local
            // player.
            remote.ApplyHit(7, HitSourceType.PlayerShoot, Vector3.zero, Vector3.forward, Vector3.one, 10);
            Send(Msg.PlayerDead, 1, b, new Vector3(5, 0, 5));
            Run(() => canvas.WinPanel.enabled);
            Assert.Equal("YOU WIN!!!", canvas.WinText.text);
            // The peer's socket gets the result with 1 as its first value.
            Assert.Equal(1, Next(Msg.GameSessionResult).ReadInt32());
            // After the match, both player bodies are hidden.
            Run(() => !local.BodyModel.gameObject.activeSelf && !remote.gameObject.activeSelf);

            // A GameSessionStart log line marks the restart, after which the local body is shown
            // again.
            Run(() => Log.Contains("GameSessionStart"));
            Assert.True(local.BodyModel.gameObject.activeSelf && !canvas.WinPanel.enabled);
            // The peer is told that the local player, by UID, respawned.
            Assert.Equal(local.net.UID, Next(Msg.PlayerRespawn).ReadInt32());
        }

        // A team's base with its flag.
        FlagBase Base<TBase, TFlag>(Id team, Vector3 pos) where TBase : NetworkObject where TFlag : NetworkObject
        {
            // The extra types are the team's network object and the components the base uses.
            var b = Put<FlagBase>(typeof(TBase), typeof(BoxCollider), typeof(ParticleSystem));
            b.transform.position = pos;
            b.GetComponent<BoxCollider>().isTrigger = true;
            b.TeamID = team;
            b.FlagFX = "PlayerSpawnFX";
            b.BaseParticles = b.GetComponent<ParticleSystem>();
            // The flag is placed on its own base at the start.
            var f = b.Flag = Put<Flag>(typeof(TFlag), typeof(SphereCollider), typeof(TrailRenderer), typeof(AudioSource));
            f.transform.position = pos;
            f.GetComponent<SphereCollider>().isTrigger = true;
            f.FollowSpeed = 10;
            f.Trail = f.GetComponent<TrailRenderer>();
            f.Sound = new Flag.SoundSettings { Source = f.GetComponent<AudioSource>() };
            return b;
        }

        [Fact]
        public void J39_Flags_are_taken_dropped_returned_and_delivered_for_the_teams_win()
        {
            Match<CaptureTheFlag1GameSession>(true);
            // With auto team select, the local player ends up on Team1, the red base's team.
            players.AutoSelectTeam = true;
            Put<MatchResultCanvasSpawner>();
            var red = Base<Base1NetworkObject, Flag1NetworkObject>(Id.Team1, new Vector3(0, 0.5f, 0)).Flag;
            var blue = Base<Base2NetworkObject, Flag2NetworkObject>(Id.Team2, new Vector3(20, 0.5f, 0)).Flag;
            var hud = Object.Instantiate(Resources.Load<GameObject>("MatchStandardHudCanvas")).GetComponent<MatchStandardHudCanvas>();
            var local = Joined();
            int b = Peer(GameMode.CaptureTheFlag1, Id.Team2, Vector3.zero);

            // The other team takes our flag, dies with it (it drops) and we bring it back by touching it.
            Send(Msg.PickupRequest, (int)Id.Base1, (int)Id.Flag1);
            Next(Msg.PickupCommit);
            Run(() => red.FollowPlayer != null);
            Assert.Same(players.Players[b].PlayerBody.transform, red.FollowPlayer);
            Send(Msg.PlayerDead, 1, b, new Vector3(5, 0.5f, 0));
            Run(() => red.State == TheFlagState.Droped);
            // Moving the local player onto the dropped flag sends it back to its base position.
            local.transform.position = red.transform.position;
            Run(() => red.State == TheFlagState.Base);
            Assert.Equal(new Vector3(0, 0.5f, 0), red.transform.position);

            // We take theirs and bring it to our base: the team scores and, at WinScore, wins.
            local.transform.position = new Vector3(20, 0.5f, 0);
            Run(() => blue.FollowPlayer == local.transform);
            local.transform.position = new Vector3(0, 0.5f, 0);
            Run(() => hud.RedText.text == "01");
            var canvas = Object.FindObjectOfType<MatchResultCanvas>();
            Run(() => canvas.WinPanel.enabled);
            Assert.Equal("YOUR TEAM WIN!!!", canvas.WinText.text);
            // When the match restarts, both scores go back to "00".
            Run(() => hud.RedText.text == "00");
            Assert.Equal("00", hud.BlueText.text);
        }

        [Fact]
        public void J40_The_player_looks_at_the_blue_button_clicks_and_spawns_blue_at_a_blue_point()
        {
            Match<TeamDeathMatchGameSession>(true, typeof(TeamPlayerSpawnPositionManager), typeof(SpectateManager));
            // Spectating is switched off so the player can spawn and pick a team.
            players.GetComponent<SpectateManager>().enabled = false;
            Put<TeamSelectCanvasSpawner>();
            Put<PauseMenuSpawn>().Prefab = Resources.Load<GameObject>("PauseMenu");
            // The red point is at the origin and the blue point at x = 10.
            Put<TeamSpawnPoint>().TeamID = Id.Team1;
            var blue = Put<TeamSpawnPoint>();
            blue.TeamID = Id.Team2;
            blue.transform.position = new Vector3(10, 0.5f, 0);
            Load();
            var canvas = ResourceSpawner<TeamSelectCanvas>.SpawnResource().GetComponent<Canvas>();
            Frames(1);
            Run(() => canvas.enabled);

            // After MouseLook's 10 idle frames the camera turns right onto the blue button; the player clicks.
            Frames(10);
            Input.SetAxis("LookHorizontal", 1);
            Frames(7);
            Input.SetAxis("LookHorizontal", 0);
            Frames(2);
            Input.SetButton("Click", true);
            Frames(1);
            Input.SetButton("Click", false);
            var local = players.LocalPlayer;
            Assert.False(canvas.enabled);
            // Both the client state and the player's team must be Team2.
            Assert.Equal((Id.Team2, Id.Team2), (ClientManager.State.TeamID, local.Team.TeamID));
            Assert.StartsWith("BlueTeam", local.Team.BodyRenders[0].material.name);
            Assert.Equal(new Vector3(10, 0.5f, 0), local.transform.position);
        }

        [Fact]
        public void J41_Every_player_on_a_sync_button_takes_the_coop_room_into_its_game_scene()
        {
            Match<CoopGameSession>();
            // The sync button is a trigger at (5, 1, 0).
            var button = Put<CoopSyncButton>(typeof(TriggerProxy), typeof(BoxCollider), typeof(ParticleSystem));
            button.transform.position = new Vector3(5, 1, 0);
            button.GetComponent<BoxCollider>().isTrigger = true;
            button.Trigger = button.GetComponent<TriggerProxy>();
            button.Particles = button.GetComponent<ParticleSystem>();
            Put<CoopSyncButtonSet>().Buttons = new[] { button };
            Joined();
            Peer(GameMode.CoopLobby1, Id.Team1);
            var room = server.Rooms.Single();

            // The peer reports standing on button 0; the local player then walks onto it.
            Send(Msg.CoopSyncButton, 1, 0);
            players.LocalPlayer.transform.position = new Vector3(5, 0.5f, 0);
            // With every player on a button, the server moves room 1 to CoopGame1.
            var change = Next(Msg.ChangeRoomScene);
            Assert.Equal((1, GameMode.CoopGame1), (change.ReadInt32(), change.ReadGameMode()));
            Run(() => Game.ActiveScene == "CoopGame01");

            // The game scene's objects as it loads: the session joins the same room, now of the coop game.
            Match<Coop1GameSession>();
            Joined();
            // The local client is still in the same room object, now in the coop game mode.
            Assert.Same(room, server.Rooms.Single(r => r.Clients.Any(c => c.ID == players.LocalPlayer.net.UID)));
            Assert.Equal((GameMode.CoopGame1, room.ID), (room.Mode, ClientManager.State.RoomID));
        }

        [Fact]
        public void J45_Pickups_go_to_the_first_asking_the_others_lose_them_and_they_come_back()
        {
            // The local player starts with 100 ammo.
            Match<DeathMatch1GameSession>(false, typeof(PlayerSpawnStateManager)).GetComponent<PlayerSpawnStateManager>().AmmoCount = 100;
            Put<NetworkAmmoSpawner>(typeof(Ammo1NetworkObject)).transform.position = new Vector3(5, 1, 0);
            Put<NetworkPointSpawner>(typeof(Point1NetworkObject));
            var local = Joined();
            Run(() => Object.FindObjectOfType<NetworkAmmoPickup>() != null);
            var box = Object.FindObjectOfType<NetworkAmmoPickup>();
            var point = Object.FindObjectOfType<NetworkPointPickup>();
            Peer(GameMode.DeathMatch1, Id.Team1);

            // The other player takes the point: it is gone here too.
            Send(Msg.PickupRequest, (int)Id.Point1, server.Rooms[0].Items[(int)Id.Point1]);
            Next(Msg.PickupCommit);
            Run(() => !point.IsActive);

            // This player, 20 shots down, walks into the ammo box: the server's commit adds its 50 rounds.
            local.Shoot.ConsumeAmmo(20);
            int uid = box.net.UID;
            local.transform.position = new Vector3(5, 0.5f, 0);
            Run(() => local.Shoot.AmmoCount != 80);
            Assert.Equal(130, local.Shoot.AmmoCount);
            // The peer's socket then gets a reject naming the ammo item.
            Assert.Equal((int)Id.Ammo1, Next(Msg.PickupReject).ReadInt32());

            // Delay later both come back as new items.
            Run(() => box.IsActive && point.IsActive);
            Assert.NotEqual(uid, box.net.UID);
        }
    }
}
