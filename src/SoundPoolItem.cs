/*
 * Plays its AudioSource when activated and releases itself after the clip's length in seconds. It
 * expects the AudioSource to be on the root object.
 */
using UnityEngine;

namespace Oblerio
{
	public class SoundPoolItem : PoolItem
	{
		AudioSource audio;

		void Awake()
		{
			audio = GetComponent<AudioSource>();
		}

		public override void Activate()
		{
			base.Activate();
			audio.Play();

			AutoRelease( audio.clip.length );
		}
	}

}
