/*
 * Loads the client configuration entry for the running build's version, GameConfig.Data.Version,
 * and exposes it through the static Data; Ready becomes true once a source succeeds. Awake builds
 * an ordered list of sources: a config.json in the working directory, a copy cached in
 * PlayerPrefs, the bundled Resources asset and the remote URL. It then runs Load as a coroutine,
 * which stops at the first local hit but always queries the online source. A successful download
 * replaces Data and is cached in PlayerPrefs for later runs. Every source expects a JSON object
 * keyed by version string and keeps only that version's entry.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

namespace Oblerio
{
    public class Config : MonoBehaviour
    {
        /// <summary>
        /// The remote document holds one entry per version, and its whole text is what gets cached
        /// under PREFS_KEY.
        /// </summary>
        public static string CunfigUrl = "https://game-api.example/api/1/config/client.json";
        const string PREFS_KEY = "settings.config";
        /// <summary>
        /// Null until a source succeeds, and ServerIP and ServerPort read straight from it, so
        /// check Ready before using them.
        /// </summary>
        public static JSONClass Data;
        public static bool Ready;
        /// <summary>
        /// Set in Awake; OnlineConfigSource starts its coroutine on this object, so that source can
        /// run only after Awake.
        /// </summary>
        private static Config Instance;

        public static string ServerIP
        {
            get
            {
                return Data["multiplayer"]["server_ip"].Value;
            }
        }

        public static int ServerPort
        {
            get
            {
                return Data["multiplayer"]["server_port"].AsInt;
            }
        }

        private ConfigSource[] ConfigSources;
        /// <summary>
        /// Caps the total number of Load runs, counting the restarts after online failures, at
        /// five; once it reaches zero Load does nothing.
        /// </summary>
        private int load_retry_count = 5;

        void Awake()
        {
            Instance = this;
            // Order sets priority: the local sources are tried in this order, and the online
            // source must stay last so that its result overrides theirs.
            ConfigSources = new ConfigSource[]
            {
                new RootDirConfigSource(),
                new PlayerPrefsConfigSource(),
                new ResourcesConfigSource(),
                new OnlineConfigSource()
            };
            DontDestroyOnLoad(gameObject);
            StartCoroutine(Load());
        }

        // Local sources first (the first that has the version wins), then the online one refreshes
        // them; a failed download tries again in 5 seconds.
        IEnumerator Load()
        {
            if (load_retry_count > 0)
            {
                load_retry_count--;
                bool loaded = false;
                foreach (var source in ConfigSources)
                {
                    // After a local source succeeds, the remaining local ones are skipped, but the
                    // online source still runs.
                    bool online = source is OnlineConfigSource, done = false;
                    if (loaded && !online)
                        continue;
                    // The callback can fire at once or only later from another coroutine, as the
                    // online source's does, so the loop waits one frame at a time until done is
                    // set.
                    source.Load(success => { loaded = success; done = true; });
                    while (!done)
                        yield return null;
                    // A success from the online source overwrites Data that a local source set
                    // earlier, so downloaded values take effect. Example: if PlayerPrefs succeeds,
                    // Resources is skipped, and the later download then replaces Data.
                    if (loaded)
                    {
                        Data = source.Data;
                        Ready = true;
                    }
                    else if (online)
                    {
                        // The new Load starts again from the first source, so a local hit can set
                        // Data again. Ready stays true if a local source already succeeded, even
                        // though loaded has been reset to false. This coroutine then ends because
                        // the online source is last.
                        yield return new WaitForSeconds(5);
                        StartCoroutine(Load());
                    }
                }
            }
        }

        //LOADING

        bool LoadFromPlayerPrefs()
        {
            if (!PlayerPrefs.HasKey(PREFS_KEY))
            {
                Debug.LogError("settings.config NOT FOUND IN PlayerPrefs");
                return false;
            }
            try
            {
                JSONClass _config = JSON.Parse(PlayerPrefs.GetString(PREFS_KEY)) as JSONClass;
                if (_config.Dict.ContainsKey(GameConfig.Data.Version))
                {
                    Data = _config[GameConfig.Data.Version].AsObject;
                    Ready = true;
                    Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from PlayerPrefs");
                    return true;
                }
                else
                {
                    Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN PlayerPrefs");
                }
            }
            catch(System.Exception ex)
            {
                Debug.LogError("Fail to load CONFIG from PlayerPrefs: " + ex);
            }
            //remove bad config
            PlayerPrefs.DeleteKey(PREFS_KEY);
            PlayerPrefs.Save();
            return false;
        }

        void LoadFromResources()
        {
            TextAsset asset = Resources.Load("config") as TextAsset;
            JSONClass config = JSON.Parse(asset.text) as JSONClass;
            if (config.Dict.ContainsKey(GameConfig.Data.Version))
            {
                Data = config[GameConfig.Data.Version].AsObject;
                Ready = true;
                Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from Resources/config.json");
            }
            else
            {
                Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN Resources/config.json");
            }
        }

        /// <summary>
        /// Downloads the remote document and caches its full text only when it contains this
        /// version; on a network error, a missing version or a parse failure it waits 5 seconds and
        /// starts Load again.
        /// </summary>
        IEnumerator LoadFromOnline()
        {
            WWW www = new WWW(CunfigUrl);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("[Donwload config ERROR]\n" + www.error);
                www.Dispose();
                yield return new WaitForSeconds(5);
                StartCoroutine(Load());
            }
            else
            {
                try
                {
                    JSONClass data = JSON.Parse(www.text) as JSONClass;
                    if (data.Dict.ContainsKey(GameConfig.Data.Version))
                    {
                        Data = data[GameConfig.Data.Version].AsObject;
                        Ready = true;
                        Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from " + CunfigUrl);
                        PlayerPrefs.SetString(PREFS_KEY, www.text);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN " + CunfigUrl);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("[ERROR] Config.LoadFromOnline: " + ex + "\n" + www.text);
                }
                www.Dispose();

                if (!Ready)
                {
                    yield return new WaitForSeconds(5);
                    StartCoroutine(Load());
                }
            }
        }

        //CONFIGS
        #region [configs]
        public abstract class ConfigSource
        {
            /// <summary>
            /// Holds this source's version entry after a successful Load; Config.Load copies it
            /// into the static Data.
            /// </summary>
            public JSONClass Data;
            /// <summary>
            /// Each implementation must call callback once, with true only after Data is set,
            /// because Config.Load waits for that call before it moves on; every source shown does
            /// so.
            /// </summary>
            public abstract void Load(Action<bool> callback);
        }

        public class RootDirConfigSource : ConfigSource
        {
            public override void Load(Action<bool> callback)
            {
                // Directory.GetCurrentDirectory is the process working directory, which can differ
                // from the folder that holds the game.
                string _path = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "config.json";
                if (!File.Exists(_path))
                {
                    callback(false);
                    return;
                }
                string _cfgText = File.ReadAllText(_path);
                JSONClass _config = JSON.Parse(_cfgText) as JSONClass;
                if (_config.Dict.ContainsKey(GameConfig.Data.Version))
                {
                    Data = _config[GameConfig.Data.Version].AsObject;
                    Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from " + _path);
                    callback(true);
                }
                else
                {
                    Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN " + _path);
                    callback(false);
                }
            }
        }

        public class PlayerPrefsConfigSource : ConfigSource
        {
            public override void Load(Action<bool> callback)
            {
                if (!PlayerPrefs.HasKey(PREFS_KEY))
                {
                    Debug.LogError("settings.config NOT FOUND IN PlayerPrefs");
                    callback(false);
                    return;
                }
                try
                {
                    // PlayerPrefs holds the whole downloaded document, so a cached copy can serve
                    // any version it contains.
                    JSONClass _config = JSON.Parse(PlayerPrefs.GetString(PREFS_KEY)) as JSONClass;
                    if (_config.Dict.ContainsKey(GameConfig.Data.Version))
                    {
                        Data = _config[GameConfig.Data.Version].AsObject;
                        Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from PlayerPrefs");
                        callback(true);
                        // Returning here skips the deletion below, so a good cached copy is kept.
                        return;
                    }
                    else
                    {
                        Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN PlayerPrefs");
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Fail to load CONFIG from PlayerPrefs: " + ex);
                }
                //remove bad config
                PlayerPrefs.DeleteKey(PREFS_KEY);
                // Reached on a missing version or a parse failure: the stored copy is deleted so
                // later runs skip it until the online source caches a fresh one.
                PlayerPrefs.Save();
                callback(false);
            }
        }

        public class ResourcesConfigSource : ConfigSource
        {
            public override void Load(Action<bool> callback)
            {
                // Resources.Load finds the asset by its name without the extension, in any
                // Resources folder.
                TextAsset asset = Resources.Load("config") as TextAsset;
                JSONClass config = JSON.Parse(asset.text) as JSONClass;
                if (config.Dict.ContainsKey(GameConfig.Data.Version))
                {
                    Data = config[GameConfig.Data.Version].AsObject;
                    Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from Resources/config.json");
                    callback(true);
                }
                else
                {
                    Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN Resources/config.json");
                    callback(false);
                }
            }
        }

        public class OnlineConfigSource : ConfigSource
        {
            public override void Load(Action<bool> callback)
            {
                // Returns at once; the callback runs only when the download coroutine finishes.
                Instance.StartCoroutine(LoadFromOnline(callback));
            }

            IEnumerator LoadFromOnline(Action<bool> callback)
            {
                WWW www = new WWW(CunfigUrl);
                yield return www;
                // Lets a missing version and a parse exception both end in a single
                // callback(false) after the try block.
                bool success = false;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("[Donwload config ERROR]\n" + www.error);
                    callback(false);
                }
                else
                {
                    try
                    {
                        JSONClass data = JSON.Parse(www.text) as JSONClass;
                        if (data.Dict.ContainsKey(GameConfig.Data.Version))
                        {
                            Data = data[GameConfig.Data.Version].AsObject;
                            Debug.Log("SUCCESS load CONFIG for " + GameConfig.Data.Version + " from " + CunfigUrl);
                            // Only a document that has this version is cached, and it replaces
                            // whatever PlayerPrefs held before.
                            PlayerPrefs.SetString(PREFS_KEY, www.text);
                            PlayerPrefs.Save();
                            callback(true);
                            success = true;
                        }
                        else
                        {
                            Debug.LogError(GameConfig.Data.Version + " NOT FOUND IN " + CunfigUrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("[ERROR] Config.LoadFromOnline: " + ex + "\n" + www.text);
                    }
                    if (!success)
                    {
                        callback(false);
                    }
                }
                www.Dispose();
            }
        }
        #endregion
    }
}
