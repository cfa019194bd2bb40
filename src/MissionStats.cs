/*
 * Static store of mission levels per scene, kept as JSON in PlayerPrefs. The static constructor
 * loads it before first use and falls back to an empty object when the key is missing or parsing
 * fails. LevelUp and LevelDown move a scene's level by one within 0 to 10, save through SetLevel
 * and log the change to analytics. At a bound they change nothing and return the current level.
 */
using UnityEngine;
using System;
using SimpleJSON;

namespace Oblerio
{
	public class MissionStats
	{
		const string PREFS_KEY = "game.mission.stats";
		public static JSONClass Data;

		public static int GetLevel (string scene) {
			// A scene never set reads as 0, because SimpleJSON returns a placeholder node for
			// missing keys.
			return Data[scene]["level"].AsInt;
		}

		public static string GetLevelString (string scene, int max_level) {
			return "Level " + MissionStats.GetLevel(scene) + "/" + max_level;
		}

		public static void SetLevel (string scene, int level) {
			// Assigning through missing keys creates the scene object and its level entry.
			Data[scene]["level"].AsInt = level;
			Save();
		}

		public static int LevelUp (string scene, string time) {
			var level = MissionStats.GetLevel(scene);
			// e.g. level 10 stays 10 with no save or log; level 3 becomes 4 and logs from 3 to 4.
			if(level < 10) {
				level++;
				MissionStats.SetLevel(scene, level);
				log_analytics("up", scene, level - 1, level, time);
				Debug.Log("LevelUp: " + level + " | " + scene);
			}
			return level;
		}

		public static int LevelDown (string scene, string time) {
			var level = MissionStats.GetLevel(scene);
			if(level > 0) {
				level--;
				MissionStats.SetLevel(scene, level);
				log_analytics("down", scene, level + 1, level, time);
				Debug.Log("LevelDown: " + level + " | " + scene);
			}
			return level;
		}

		static void log_analytics(string type, string scene, int from, int to, string time) {
			AnalyticsApi.LogEvent("GameSession", "mission.level." + type,
			                      "scene", scene,
			                      "time", time,
			                      "from", from.ToString(),
			                      "to", to.ToString());
		}

		static MissionStats () {
			Load();
		}

		static void Load () {
			if(PlayerPrefs.HasKey(MissionStats.PREFS_KEY)) {
				try {
					var js = PlayerPrefs.GetString(MissionStats.PREFS_KEY);
					// Valid JSON that is not an object fails the cast and is handled like a parse
					// failure.
					Data = (JSONClass)JSON.Parse(js);
				} catch(Exception) {
					Data = new JSONClass();
				}
			} else {
				Data = new JSONClass();
			}
		}

		public static void Save () {
			PlayerPrefs.SetString(MissionStats.PREFS_KEY, Data.ToString());
			PlayerPrefs.Save();
		}
	}	
}
