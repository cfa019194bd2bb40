/*
 * Keeps an on-screen log that survives scene loads: each Unity log message is added to the top of
 * LogText with its type and stack trace.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio {
	public class ApplicationLog : MonoBehaviour
	{
		public Text LogText;

		void Start () {
			DontDestroyOnLoad (gameObject);
			Application.RegisterLogCallback (HandleException);
		}

		void HandleException(string condition, string stackTrace, LogType type) {
			string _log = LogText.text;
			// Earlier text is cut to its first 1000 characters before the new entry goes on top,
			// so the newest lines are kept and the oldest dropped.
			_log = _log.Length > 1000 ? _log.Substring (0, 1000) : _log;
			LogText.text = type + "\n" + condition + "\n" + stackTrace + "\n" + _log + "\n";
		}
	}
}
