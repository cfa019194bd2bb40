/*
 * Boot tests on the Scene base class. The config is expected to come from Resources/config.json
 * when its URL cannot be reached. Pooled items are reused after release and are all released on a
 * scene change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Oblerio.Tests
{
    public class BootTests : Scene
    {
        [Fact]
        public void J02_Config_loads_the_version_entry_from_resources()
        {
            // Port 1 on the loopback address normally refuses the connection, so the request fails
            // and the expected values are those from Resources/config.json.
            Config.CunfigUrl = "http://127.0.0.1:1/x";
            Add<Config>();
            Frames(2);

            Assert.True(Config.Ready);
            Assert.Equal("127.0.0.1", Config.ServerIP);
            Assert.Equal(7777, Config.ServerPort);
            Assert.Contains("SUCCESS load CONFIG for 0.6.0 from Resources/config.json", Log);
        }

        [Fact]
        public void J07_PoolManager_reuses_released_items_and_releases_all_on_scene_change()
        {
            Add<PoolManager>();
            Frames(1);

            var first = PoolManager.Pool("PlayerSpawnFX", Vector3.one, Quaternion.identity);
            Assert.True(first.IsActive);
            Assert.Equal(Vector3.one, first.transform.position);
            var second = PoolManager.Pool("PlayerSpawnFX");
            Assert.NotSame(first, second);

            first.Release();
            Assert.Same(first, PoolManager.Pool("PlayerSpawnFX"));

            // The pooled items go inactive at once, but the scene changes only during the next
            // frame, when pending loads run.
            Game.ChangeScene("Menu");
            Assert.False(first.IsActive);
            Assert.False(second.gameObject.activeSelf);
            Frames(1);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.NotNull(PoolManager.Instance);
        }
    }
}
