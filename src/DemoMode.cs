/*
 * Keeps one DemoMode alive across scenes and destroys any later copies. Releasing Key loads
 * SceneName at once, and loading a scene listed in AutoResetScenes schedules a return to SceneName
 * after AutoResetDelay seconds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Oblerio
{
	public class DemoMode : MonoBehaviour
	{
		public KeyCode Key;
		public string SceneName;
		public float AutoResetDelay;
		public List<string> AutoResetScenes;

		private static DemoMode Instance;

		private void Awake()
		{
			if(Instance != null)
			{
				Destroy(gameObject);
			}
			else
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}
		}

		private void Update()
		{
			if(Input.GetKeyUp(Key))
			{
				Game.ChangeScene(SceneName);
			}
		}

		private void OnLevelWasLoaded(int level)
		{
			CancelInvoke("Reset");
			
			var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			if(AutoResetScenes.Contains(sceneName))
			{
				// Invoke finds Reset by its name, so renaming that method stops the automatic
				// reset.
				Invoke("Reset", AutoResetDelay);
			}
		}

		private void Reset()
		{
			Game.ChangeScene(SceneName);
		}
	}
}
