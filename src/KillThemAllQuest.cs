/*
 * Finds every KillThemAllTarget at start, replacing any inspector list, and counts down as each
 * one is destroyed. When the last one goes, it waits three seconds, plays a child audio source and
 * starts every UpAndDownCubes in the scene.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
	public class KillThemAllQuest : MonoBehaviour
	{
		[SerializeField]
		private KillThemAllTarget[] Targets;
		[SerializeField]
		private Canvas WinCanvas;

		private int count;


		void Start()
		{
			Targets = FindObjectsOfType<KillThemAllTarget>();
			count = Targets.Length;

			foreach (KillThemAllTarget target in Targets)
				target.OnDestroyEvent += HandleOnDestroyEvent;
		}

		void HandleOnDestroyEvent()
		{
			// Skips counting while this object is inactive, since a coroutine can't be started on
			// an inactive object.
			if(!gameObject.activeInHierarchy)
				return;
			
			count--;
			if (count == 0)
				StartCoroutine(win());
		}

		IEnumerator win()
		{
			yield return new WaitForSeconds(3);

			GetComponentInChildren<AudioSource>().Play();

			UpAndDownCubes[] cubes = FindObjectsOfType<UpAndDownCubes>();
			for (int i=0; i<cubes.Length; ++i)
				cubes[i].StartMove();
		}
	}
}
