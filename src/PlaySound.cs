/*
 * Plays the named sound once at this object's position when it starts.
 */
using UnityEngine;

namespace Oblerio
{
	public class PlaySound : MonoBehaviour
	{
		public string Name;

		void Start()
		{
			SoundManager.Play(Name, transform.position);

		}
	}

}
