/*
 * Shows the app version and waits one frame. It then runs at most one registered converter for the
 * stored-to-current version pair, saves the current version in PlayerPrefs and advances to the
 * next scene. Converters are registered through AddConverter, which VersionConverter subclasses
 * call from Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Oblerio
{
    public class ResetScene : MonoBehaviour
    {
        const string PREFS_KEY = "hardcode.version";

        public Text VersionText;

        Dictionary<string, System.Action> Converters = new Dictionary<string, System.Action>();

        IEnumerator Start ()
        {
            VersionText.text += "\nv" + GameConfig.Data.Version;

            yield return null;

            RunConverters();
            SaveVersion();
            Game.NextScene();
        }

        void RunConverters ()
        {
            // A fresh install has no stored version, so no converter runs.
            if (!PlayerPrefs.HasKey(PREFS_KEY))
                return;
            
            var last_version = PlayerPrefs.GetString(PREFS_KEY);
            var current_version = GameConfig.Data.Version;

            if (last_version == current_version)
                return;

            // Only an exact pair matches: stored 0.5.1 and current 0.6.0 give the key 0.5.1-0.6.0,
            // and no chain of steps is tried.
            var converter_key = GetConverterKey(last_version, current_version);

            if (Converters.ContainsKey(converter_key))
            {
                var converter = Converters[converter_key];
                converter();
            }
        }

        string GetConverterKey (string from, string to)
        {
            return from + "-" + to;
        }

        void SaveVersion ()
        {
            // Read before the overwrite below, so PrevVersion keeps the version from the previous
            // run.
            var last_version = PlayerPrefs.GetString(PREFS_KEY);
            GameConfig.Data.PrevVersion = last_version;

            var current_version = GameConfig.Data.Version;
            PlayerPrefs.SetString(PREFS_KEY, current_version);
        }

        public void AddConverter (string from, string to, System.Action func)
        {
            var key = GetConverterKey(from, to);

            if (!Converters.ContainsKey(key))
            {
                Converters.Add(key, func);
            }
            else
            {
                Debug.LogError("Converter already exists: " + from + " > " + to);
            }
        }

    
    }
}
