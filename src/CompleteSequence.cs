/*
 * Runs the end-of-mission steps using the GameSession on the same object. It can record the
 * mission time as the level's time, logs a completion analytics event with the formatted time,
 * then resets the time scale and loads CompleteScene. Subclasses can override OnExec or SaveTime
 * to change the steps.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class CompleteSequence : MonoBehaviour {
		protected GameSession session;
		public string CompleteScene = "MissionComplete";
		public bool SaveLevelTime = true;

		void Awake () {
			session = GetComponent<GameSession>();
		}

		public void Exec () {
			StartCoroutine(OnExec());
		}

		protected virtual IEnumerator OnExec () {

			SaveTime();
			LogEvent();
			ChangeScene();

			yield return false;
		}

		protected virtual void SaveTime () {
			if(SaveLevelTime) {
				MissionTimer.SetLevelTime(Application.loadedLevelName, session.Timer.MissionTime);
			}
		}

		protected void LogEvent () {
			AnalyticsApi.LogEvent(gameObject.name, "level.complete",
			                      "name", Application.loadedLevelName,
			                      "time", session.Timer.MissionTimeStr);
		}

		protected void ChangeScene () {
			// The time scale goes back to 1 before the scene changes.
			GameTime.Scale = 1f;
			Game.ChangeScene(CompleteScene);
		}
	}	
}
