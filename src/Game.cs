/*
 * Scene flow of the game: ChangeScene loads a scene by name, NextScene the next one in the build
 * order, ReloadScene the active one again. OnChangeScene is raised before every change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace Oblerio
{
	public static class Game
	{
		public static event Action OnChangeScene;

		public static string ActiveScene
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		public static void ChangeScene(string name)
		{
			if (OnChangeScene != null)
				OnChangeScene();
			SceneManager.LoadScene(name);
		}

		public static void NextScene()
		{
			if (OnChangeScene != null)
				OnChangeScene();
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
		}

		public static void ReloadScene()
		{
			ChangeScene(ActiveScene);
		}
	}
}
