/*
 * Counts the current mission's elapsed time while enabled. It also keeps a static table of the
 * best (lowest) time per level, saved to PlayerPrefs as a JSON array of objects. init creates and
 * loads the table the first time it is needed, and every static accessor calls it first.
 * SetLevelTime keeps the lower of the old and new times and saves the whole table on each call.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Oblerio
{

	public class MissionTimer : MonoBehaviour {
		const string PREFS_KEY = "game.level.time";

		float mission_time;
		public float MissionTime { get { 
				return mission_time;
			} 
		}

		public string MissionTimeStr {
			get {
				// e.g. 125.7 seconds formats as "2:05".
				return string.Format("{0}:{1:00}", (int)mission_time / 60, (int)mission_time % 60);
			}
		}

		static Dictionary<string, float> times;

		void Awake () {			 
			init();
		}

		void Update () {
			mission_time += Time.deltaTime;
		}

		public void Stop () {
			// Disabling stops Update, which pauses the time count until Resume.
			enabled = false;
		}

		public void Resume () {
			enabled = true;
		}

		static void init () {
			if(times == null) {
				times = new Dictionary<string, float>();
				// times is assigned before load runs, so load's own init call returns at once
				// instead of recursing.
				load();
			}
		}

		static void load () {
			init();

			try {
				var str = PlayerPrefs.GetString(PREFS_KEY);
				if(!string.IsNullOrEmpty(str)) {
					var levels = (JSONArray)JSONArray.Parse(str);
					foreach(JSONClass level in levels) {
						var name = level["level"].Value;
						var time = level["time"].AsFloat;
						// A duplicate level name makes Add throw; the catch then keeps the entries
						// read so far and ends the load.
						times.Add(name, time);
					}
				}
			} catch(Exception){}
		}

		static void save () {
			init();

			var levels = new JSONArray();
			foreach(var pair in times) {
				var level = new JSONClass();
				level.Add("level", new JSONData(pair.Key));
				// difficulty is always written as "1" and load does not read it.
				level.Add("difficulty", new JSONData("1"));
				level.Add("time", new JSONData(pair.Value.ToString()));
				levels.Add(level);
			}

			PlayerPrefs.SetString(PREFS_KEY, levels.ToString());
			PlayerPrefs.Save();
		}

		public static float GetLevelTime(string level) {
			init();
			return times.ContainsKey(level) ? times[level] : 0;
		}

		public static void SetLevelTime (string level, float time) {
			init();

			if(times.ContainsKey(level)) {
				if(time < times[level]) times[level] = time;
			} else {
				times.Add(level, time);
			}

			save();
		}

		public static string GetLevelTimeString (string level, string empty) {
			if(string.IsNullOrEmpty(level)) return empty;
			init();

			var time = GetLevelTime(level);
			// A stored time of 0 counts as no record and returns the empty text.
			return time == 0 ? empty : GameTime.Format(GetLevelTime(level));
		}

		public static void ClearLevelTimes () {
			init();

			times.Clear();
			save();
		}
	}	
}
