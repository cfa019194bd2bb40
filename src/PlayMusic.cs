/*
 * When the object starts, it waits one frame and then plays the named music track, or stops music
 * if Name is empty.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class PlayMusic : MonoBehaviour
	{
		public string Name;

		IEnumerator Start()
		{
			// If both objects start in the same frame, this delay lets MusicManager's Start set
			// Instance first.
			yield return null;

			if (string.IsNullOrEmpty(Name))
				MusicManager.Stop();
			else
				MusicManager.Play(Name);
		}
	}

}
