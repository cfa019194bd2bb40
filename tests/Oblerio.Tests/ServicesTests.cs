/*
 * Tests for the game's services: config loading, analytics posting, sound, music and volume
 * buttons, scene switching and the event bus, each in a fresh Scene. Tests advance the engine
 * frame by frame and check the results through PlayerPrefs, the captured Log, component state and,
 * for network services, the requests recorded by the local Web server. FramesUntil polls frames
 * with short sleeps so that work finishing on other threads can arrive. Static hooks such as
 * Game.OnChangeScene and EventBus subscriptions are removed inside the test that adds them, so
 * later tests do not see them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Oblerio.Tests
{
    public class ServicesTests : Scene
    {
        // The game API on 127.0.0.1: answers every request with Reply and Status, keeps "path body" of each.
        sealed class Web : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Filled by the background serving task and read from the test thread, so every access
            /// takes the lock.
            /// </summary>
            readonly List<string> requests = new List<string>();
            /// <summary>
            /// Reply and Status are read for each request, so a test can change them between
            /// requests, as J03 does when it switches to 500 and back.
            /// </summary>
            public string Url, Reply = "";
            public int Status = 200;

            public Web()
            {
                // Binding to port 0 lets the system pick a free loopback port; the probe is
                // stopped so HttpListener can take that same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // Serves one request at a time: set the status, read the body, record "path?query
                // body", then write Reply.
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        var c = await listener.GetContextAsync();
                        // Set before anything is written, because the status goes out with the
                        // first bytes of the response.
                        c.Response.StatusCode = Status;
                        string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                        lock (requests)
                            requests.Add(c.Request.Url.PathAndQuery + " " + WebUtility.UrlDecode(body));
                        // Disposing the writer closes the output stream, which completes the
                        // response.
                        using (var w = new StreamWriter(c.Response.OutputStream))
                            w.Write(Reply);
                    }
                });
            }

            public string[] Requests
            {
                // Returns a copy, so callers can index and enumerate it while new requests keep
                // arriving.
                get { lock (requests) return requests.ToArray(); }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        /// <summary>
        /// Sleeps 10 ms after each frame and gives up after 500 frames, then asserts, so a timeout
        /// fails the test instead of letting it pass silently.
        /// </summary>
        static void FramesUntil(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Frames(1);
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Prefs claim the old version 0.5.1. The converter and the ResetScene are woken together,
        /// and after three frames the version must be 0.6.0, with the previous version kept in
        /// GameConfig.
        /// </summary>
        [Fact]
        public void J01_ResetScene_converts_051_settings_saves_the_version_and_goes_on()
        {
            // The load takes effect on the next frame, so Frames(1) runs first and the objects
            // below belong to the Reset scene.
            SceneManager.LoadScene("Reset");
            Frames(1);
            PlayerPrefs.SetString("hardcode.version", "0.5.1");
            PlayerPrefs.SetInt("settings.online.players.notification.off", 1);
            var go = new GameObject("Reset");
            // Kept inactive until VersionText and the converter are in place, so neither wakes
            // with missing parts.
            go.SetActive(false);
            var reset = go.AddComponent<ResetScene>();
            reset.VersionText = go.AddComponent<Text>();
            go.AddComponent<VersionConverter_051_060>();
            go.SetActive(true);
            Frames(3);

            Assert.Equal("\nv0.6.0", reset.VersionText.text);
            Assert.Equal("0.6.0", PlayerPrefs.GetString("hardcode.version"));
            Assert.Equal("0.5.1", GameConfig.Data.PrevVersion);
            // Only the presence of the converted key is checked, not its value.
            Assert.True(PlayerPrefs.HasKey("multiplayer.invite.turn_back.show"));
            Assert.Equal("MainMenu", Game.ActiveScene);
        }

        [Fact]
        public void Config_prefers_saved_prefs_then_refreshes_online_and_saves_it()
        {
            using (var web = new Web())
            {
                // The saved prefs say port 7779 and the online reply says 7778. The first read
                // must therefore come from prefs, and the value flips to 7778 once the download
                // arrives.
                web.Reply = "{\"0.6.0\":{\"multiplayer\":{\"server_ip\":\"127.0.0.1\",\"server_port\":7778}}}";
                PlayerPrefs.SetString("settings.config", "{\"0.6.0\":{\"multiplayer\":{\"server_port\":7779}}}");
                Config.CunfigUrl = web.Url + "config/client.json";
                Add<Config>();
                Assert.Equal(7779, Config.ServerPort);

                FramesUntil(() => Config.ServerPort == 7778);
                // The downloaded text is saved as is, so the next start would read 7778 from
                // prefs.
                Assert.Equal(web.Reply, PlayerPrefs.GetString("settings.config"));
                Assert.Contains("SUCCESS load CONFIG for 0.6.0 from PlayerPrefs", Log);
                Assert.DoesNotContain("SUCCESS load CONFIG for 0.6.0 from Resources/config.json", Log);
            }
        }

        [Fact]
        public void J03_AnalyticsApi_posts_app_start_with_DeviceInfo_and_retries_failed_events()
        {
            using (var web = new Web())
            {
                // ApiPath is set on the prefab asset itself, so the instance the spawner creates
                // posts to this server.
                var prefab = Resources.Load<GameObject>("ServerApi");
                prefab.GetComponent<ServerApi>().ApiPath = web.Url + "api/1";
                var spawner = new GameObject("ServerApiSpawner");
                spawner.SetActive(false);
                spawner.AddComponent<ServerApiSpawner>().Prefab = prefab;
                spawner.SetActive(true);
                FramesUntil(() => web.Requests.Length == 1);
                string start = web.Requests[0];
                Assert.StartsWith("/api/1/analytics/events?app.start ", start);
                // "&data=" is six characters long, so the remainder is the decoded JSON payload of
                // the event.
                var data = JSON.Parse(start.Substring(start.IndexOf("&data=") + 6));
                Assert.Equal("app.start", data["event"].Value);
                Assert.Equal(DeviceInfo.Value.ToString(), data["data"].ToString());
                Assert.Contains("version=0.6.0", start);

                // With status 500 the level.complete post fails, and the logged exception-like
                // message is expected to become an "exception" event as well.
                web.Status = 500;
                AnalyticsApi.LogEvent("Test", "level.complete", "time", "01:02");
                Debug.Log("NullReferenceException: boom");
                FramesUntil(() => web.Requests.Length == 2);
                web.Status = 200;
                Engine.Frames(1, 5f);
                FramesUntil(() => web.Requests.Any(r => r.Contains("?exception ")));
                // Cuts each request down to the part from '?' up to the first space; for example
                // "/api/1/analytics/events?app.start …" becomes "?app.start".
                var posts = web.Requests.Select(r => r.Substring(r.IndexOf('?'), r.IndexOf(' ') - r.IndexOf('?')));
                // level.complete appears twice: the failed post and its retry after Status returns
                // to 200. The exception event follows it.
                Assert.Equal(new[] { "?app.start", "?level.complete", "?level.complete", "?exception" }, posts.Take(4));
                // An empty queue means nothing failed is still waiting for a retry.
                Assert.Empty(ServerApi.Instance.request_quene);
            }
        }

        [Fact]
        public void J04_GASpawner_spawns_GAv4_and_Analytics_logs_screen_session_and_events()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(1);
            Add<GASpawner>();
            Add<Analytics>();
            Add<LogSessionStart>();
            Frames(2);
            Analytics.LogEvent("Menu", "click", "Start", 1);

            Assert.Equal("GAv4", GASpawner.ga.name);
            Assert.Contains("[GA stand-in] screen MainMenu", Log);
            Assert.Contains("[GA stand-in] session start (com.example.oblerio 0.6.0)", Log);
            Assert.Contains("[GA stand-in] event Menu / click / Start / 1", Log);
        }

        [Fact]
        public void J05_SoundManager_MusicManager_and_pooled_sounds_play_named_prefabs()
        {
            Add<SoundManager>();
            Add<MusicManager>();
            Add<PoolManager>();
            Add<PlayMusic>().Name = "alarm1";
            Frames(2);
            SoundManager.Play("gun1", Vector3.up);
            SoundManager.PlayRandom(Vector3.zero, new[] { "Gun05" });

            var sounds = SoundManager.Instance.GetComponentsInChildren<AudioSource>();
            // Pooled sounds become children of SoundManager in play order; only the first one was
            // given a position, which is checked next.
            Assert.Equal(new[] { "gun1(Clone)", "Gun05(Clone)" }, sounds.Select(s => s.name));
            Assert.All(sounds, s => Assert.True(s.isPlaying));
            Assert.Equal(Vector3.up, sounds[0].transform.position);
            var alarm = UnityEngine.Object.FindObjectOfType<MusicManager>().GetComponentInChildren<AudioSource>();
            Assert.True(alarm.isPlaying);
            // Playing another track must stop the alarm started by PlayMusic.
            MusicManager.Play("Gun05");
            Assert.False(alarm.isPlaying);

            var item = PoolManager.Pool("Click_Electronic_11", Vector3.zero, Quaternion.identity);
            Assert.True(item.GetComponent<AudioSource>().isPlaying);
            // After these frames the pooled click is expected to be back in the pool, no longer
            // active.
            Engine.Frames(2, 0.6f);
            Assert.False(item.IsActive);
        }

        [Fact]
        public void J06_VolumeChangeButton_steps_the_volume_saves_it_and_sets_the_mixer()
        {
            // Expected readings: level 2 shows 50% and level 3 shows 75%. Effects starts at 1, and
            // two down clicks leave it at 0, not -1.
            PlayerPrefs.SetInt("MusicVolume", 2);
            PlayerPrefs.SetInt("EffectsVolume", 1);
            Add<SoundManager>();
            Add<MusicManager>();
            var up = Button(VolumeSettings.VolumeType.MusicVolume, 1);
            var down = Button(VolumeSettings.VolumeType.EffectsVolume, -1);
            Frames(1);
            Assert.Equal("50%", up.VolumeText.text);

            up.Click();
            down.Click();
            down.Click();
            Frames(3);

            var mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("HardcodeMixer");
            Assert.Equal("75%", up.VolumeText.text);
            Assert.Equal("0%", down.VolumeText.text);
            Assert.Equal(3, PlayerPrefs.GetInt("MusicVolume"));
            Assert.Equal(0, PlayerPrefs.GetInt("EffectsVolume"));
            // The mixer is checked with exact values: level 3 maps to -6 and level 0 maps to -100.
            Assert.True(mixer.GetFloat("MusicVolume", out float music) && music == -6f);
            Assert.True(mixer.GetFloat("EffectsVolume", out float effects) && effects == -100f);
            // A click is expected to leave a sound playing under SoundManager.
            Assert.True(SoundManager.Instance.GetComponentInChildren<AudioSource>().isPlaying);
        }

        [Fact]
        public void J08_Game_changes_goes_next_and_reloads_scenes_after_OnChangeScene()
        {
            SceneManager.LoadScene("MainMenu");
            Frames(1);
            Add<PoolManager>();
            int raised = 0;
            Action count = () => raised++;
            Game.OnChangeScene += count;
            var sound = PoolManager.Pool("gun1", Vector3.zero, Quaternion.identity);
            var dropped = Add<PlaySound>();

            // ChangeScene raises OnChangeScene and returns pooled objects at once, before any
            // frame runs. The scene itself changes on the next frame and destroys the PlaySound
            // object.
            Game.ChangeScene("GameOver");
            Assert.Equal(1, raised);
            Assert.False(sound.IsActive);
            Frames(1);
            Assert.Equal("GameOver", Game.ActiveScene);
            // Unity's == reports a destroyed object as null, which is how the removal is observed.
            Assert.True(dropped == null);
            Game.NextScene();
            Frames(1);
            Assert.Equal("DeathMatch01", Game.ActiveScene);
            dropped = Add<PlaySound>();
            Game.ReloadScene();
            Frames(1);
            Game.OnChangeScene -= count;
            Assert.Equal("DeathMatch01", Game.ActiveScene);
            Assert.True(dropped == null);
            // One raise each for ChangeScene, NextScene and ReloadScene.
            Assert.Equal(3, raised);
        }

        [Fact]
        public void Scene_switches_by_delay_triple_Exit_demo_reset_close_button_and_trigger()
        {
            SceneManager.LoadScene("Reset");
            Frames(1);
            // A 1-second delay: the switch has not happened after 30 frames but has happened by
            // frame 70.
            Add<LoadNextLevel>().Delay = 1f;
            Frames(30);
            Assert.Equal("Reset", Game.ActiveScene);
            Frames(40);
            Assert.Equal("MainMenu", Game.ActiveScene);

            Add<TpsMobilePlayerInput>();
            Add<SwitchLevel>().NextLevel = "SP-01-2";
            Frames(1);
            // Presses with gaps of 1, 130, 1 and 1 frames must not switch scenes. The long gap
            // splits the run, and only the fifth press, the third of the last quick run, switches
            // to SP-01-2.
            foreach (int wait in new[] { 1, 130, 1, 1 })
            {
                Input.SetKey(KeyCode.Escape, true);
                Frames(1);
                Input.SetKey(KeyCode.Escape, false);
                Frames(wait);
            }
            Assert.Equal("MainMenu", Game.ActiveScene);
            Input.SetKey(KeyCode.Escape, true);
            Frames(2);
            Input.SetKey(KeyCode.Escape, false);
            Assert.Equal("SP-01-2", Game.ActiveScene);

            var demo = new GameObject("Demo");
            demo.SetActive(false);
            var mode = demo.AddComponent<DemoMode>();
            mode.SceneName = "GameOver";
            mode.AutoResetDelay = 2f;
            mode.AutoResetScenes = new List<string> { "MissionComplete" };
            demo.SetActive(true);
            var close = Add<CloseGameButton>();
            close.Level = "MissionComplete";
            // Two clicks on the close button lead to one visit to MissionComplete. Since that
            // scene is in AutoResetScenes, DemoMode then moves on to GameOver after its 2-second
            // delay.
            close.Click();
            close.Click();
            Frames(100);
            Assert.Equal("MissionComplete", Game.ActiveScene);
            Frames(30);
            Assert.Equal("GameOver", Game.ActiveScene);

            var trigger = Add<NextLevelOnTrigger>();
            // The trigger and the player sit at the same origin and gravity is off, so the overlap
            // persists until the physics step reports it.
            trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            var player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<BoxCollider>();
            player.AddComponent<Rigidbody>().useGravity = false;
            Frames(2);
            Assert.Equal("SP-01-2", Game.ActiveScene);
            // The number of "Load scene " log lines is pinned at six for the whole test.
            Assert.Equal(6, Log.Count(l => l.StartsWith("Load scene ")));
        }

        /// <summary>
        /// The handler "once" unsubscribes itself during the first Trigger, yet "each" must still
        /// run in that same Trigger. The second Trigger reaches only "each".
        /// </summary>
        [Fact]
        public void J21_EventBus_handler_may_unsubscribe_while_its_event_is_raised()
        {
            var got = new List<string>();
            Action<object> once = null;
            once = o => { got.Add("once"); EventBus.UnSubscribe("enemy.death", once); };
            Action<object> each = o => got.Add("each");
            EventBus.Subscribe("enemy.death", once);
            EventBus.Subscribe("enemy.death", each);
            EventBus.Trigger("enemy.death", null);
            EventBus.Trigger("enemy.death", null);
            // Removed here because EventBus subscriptions are static and would otherwise survive
            // into later tests.
            EventBus.UnSubscribe("enemy.death", each);
            Assert.Equal(new[] { "once", "each", "each" }, got);
        }

        /// <summary>
        /// The button is built inactive so type, delta and text are set before it wakes; the object
        /// is named after them, for example "MusicVolume 1".
        /// </summary>
        static VolumeChangeButton Button(VolumeSettings.VolumeType type, int delta)
        {
            var go = new GameObject(type + " " + delta);
            go.SetActive(false);
            var button = go.AddComponent<VolumeChangeButton>();
            button.VolumeType = type;
            button.VolumeDelta = delta;
            button.VolumeText = go.AddComponent<Text>();
            go.SetActive(true);
            return button;
        }
    }
}
