// Stand-in for UnityEngine.SceneManagement and the scene parts of UnityEngine.Application. Scenes are
// not written: a loaded scene is empty. Loading (at the end of the frame) drops every object not marked
// DontDestroyOnLoad, calls OnLevelWasLoaded on the rest and makes the scene active; an additive load
// only adds the scene. Build indexes come from Resources/scenes.txt (one scene name a line, if present);
// the first of them is the scene the game starts in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }

        public int buildIndex
        {
            get { return Array.IndexOf(SceneManager.BuildScenes, name); }
        }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public static class SceneManager
    {
        static readonly List<string> loaded = new List<string> { BuildScenes.FirstOrDefault() ?? "" };
        static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        static string[] build_scenes;

        internal static string[] BuildScenes
        {
            get
            {
                if (build_scenes == null)
                {
                    string path = Path.Combine(Resources.Root, "scenes.txt");
                    build_scenes = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim().Length > 0).Select(l => l.Trim()).ToArray() : new string[0];
                }
                return build_scenes;
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = loaded[0], isLoaded = true };
        }

        public static Scene GetSceneByName(string name)
        {
            return loaded.Contains(name) ? new Scene { name = name, isLoaded = true } : new Scene();
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
        }

        public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(BuildScenes[buildIndex], mode);
        }

        public static bool UnloadScene(string name)
        {
            return loaded.Remove(name);
        }

        // Back to the scene the game starts in, with no load pending.
        internal static void Reset()
        {
            pending.Clear();
            loaded.Clear();
            loaded.Add(BuildScenes.FirstOrDefault() ?? "");
        }

        internal static void LoadPending()
        {
            foreach (var load in pending.ToArray())
            {
                pending.Remove(load);
                Debug.Log("Load scene " + load.Key + (load.Value == LoadSceneMode.Additive ? " (additive)" : ""));
                if (load.Value == LoadSceneMode.Additive)
                {
                    loaded.Add(load.Key);
                    continue;
                }
                foreach (var go in Engine.Objects.ToArray())
                    if (go.transform.parent == null && !go.keep_on_load && !go.destroyed)
                        Engine.DestroyNow(go);
                loaded.Clear();
                loaded.Add(load.Key);
                Time.timeSinceLevelLoad = 0f;
                int index = GetActiveScene().buildIndex;
                foreach (var go in Engine.Objects.ToArray())
                    if (!go.destroyed)
                        go.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static LogCallback registered;
        public static bool isMobilePlatform = false;
        public static bool isEditor = false;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string bundleIdentifier = "com.example.oblerio";

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            registered?.Invoke(condition, stackTrace, type);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            registered = handler;
        }

        public static string loadedLevelName
        {
            get { return SceneManagement.SceneManager.GetActiveScene().name; }
        }

        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        // Nothing is drawn, so the screenshot is a blank placeholder: a 1x1 black PNG.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
        }

        // Sends OnApplicationQuit to the scene, writes PlayerPrefs as Unity does on quit and tells the host to stop.
        public static void Quit()
        {
            Engine.QuitRequested = true;
            foreach (var go in Engine.Objects.ToArray())
                if (!go.destroyed)
                    go.SendMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
            PlayerPrefs.Save();
        }
    }
}
