/*
 * Plays one music track at a time across scenes. A single persistent instance loads named prefabs
 * from Resources on first use, caches their AudioSource by name and switches between them. Play
 * stops the active source only when a different name is requested. The static calls do nothing
 * until Start has set Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
	public class MusicManager : MonoBehaviour
	{
		static MusicManager Instance;

		AudioSource active_source;
		Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

		void Start()
		{
			// A duplicate created by a later scene destroys itself, so the first instance and its
			// cache are kept.
			if (Instance != null)
			{
				Destroy(this.gameObject);
				return;
			}

			Instance = this;

			DontDestroyOnLoad(this.gameObject);

			VolumeSettings.RestoreMusicVolume();
		}

		public static void Play(string name)
		{
			if (Instance == null || name == null)
				return;

			var source = GetAudioSource(name);
			if (source == null)
				return;

			if (Instance.active_source != null && Instance.active_source != source)
				if (Instance.active_source.isPlaying)
					Instance.active_source.Stop();

			// Play is skipped when the source is already playing, so asking again for the current
			// track doesn't rewind it.
			if (source.isPlaying == false)
				source.Play();

			Instance.active_source = source;
		}

		static AudioSource GetAudioSource(string name)
		{
			if (Instance.sources.ContainsKey(name))
				return Instance.sources[name];

			var resource = Resources.Load<GameObject>(name);
			if (resource == null)
			{
				Debug.LogError("[MusicManager.GetAudioSource] Resource not found: " + name);
				return null;
			}

			var instance = Instantiate(resource);
			instance.transform.SetParent(Instance.transform);

			var source = instance.GetComponent<AudioSource>();
			// A prefab without an AudioSource is not cached, so each later request for that name
			// loads and instantiates another copy.
			if (source != null)
				Instance.sources.Add(name, source);

			return source;
		}

		public static void Stop()
		{
			if (Instance != null)
			{
				if (Instance.active_source != null && Instance.active_source.isPlaying)
					Instance.active_source.Stop();
				Instance.active_source = null;
			}
		}
	}
}
