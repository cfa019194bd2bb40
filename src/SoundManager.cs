/*
 * Plays named sounds through a cache that is built lazily. Each name's prefab is loaded from
 * Resources once and instantiated under the manager, and its AudioSource is reused. That source is
 * moved to the requested position before playing. Because one source serves each name, replaying a
 * sound restarts it instead of overlapping. Play calls made before any Awake do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
	public class SoundManager : MonoBehaviour
	{
		public static SoundManager Instance;

		Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

		void Awake()
		{
			// There is no duplicate check, so a newer manager replaces Instance and starts with an
			// empty cache.
			Instance = this;

			VolumeSettings.RestoreEffectsVolume();
		}

		public static void Play(string name)
		{
			// Plays at the world origin.
			Play(name, Vector3.zero);
		}

		public static void Play(string name, Vector3 pos)
		{
			if (Instance == null || string.IsNullOrEmpty(name))
				return;

			var source = GetAudioSource(name);
			if (source != null)
			{
				source.transform.position = pos;
				source.Play();
			}
		}

		public static void PlayRandom(Vector3 pos, string[] sounds)
		{
			if (sounds.Length == 0)
				return;

			// The int overload of Range excludes its upper bound, so with 3 names the index is 0,
			// 1 or 2.
			var index = UnityEngine.Random.Range(0, sounds.Length);
			Play(sounds[index], pos);
		}

		public static void PlayRandom(AudioSource source, AudioClip[] clips)
		{
			if (clips.Length == 0)
				return;

			var index = UnityEngine.Random.Range(0, clips.Length);
			// PlayOneShot lets clips overlap on the caller's source, and this overload doesn't
			// depend on Instance.
			source.PlayOneShot(clips[index]);
		}

		static AudioSource GetAudioSource(string name)
		{
			if (Instance.sources.ContainsKey(name))
				return Instance.sources[name];

			var resource = Resources.Load<GameObject>(name);
			if (resource == null)
			{
				Debug.LogError("[SoundManager.GetAudioSource] Resource not found: " + name);
				return null;
			}

			var instance = Instantiate(resource);
			instance.transform.SetParent(Instance.transform);

			var source = instance.GetComponent<AudioSource>();
			// A prefab without an AudioSource isn't cached, so every call instantiates another
			// copy.
			if ( source != null )
				Instance.sources.Add(name, source);

			return source;
		}
	}
}
