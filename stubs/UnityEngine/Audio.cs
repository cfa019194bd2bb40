// Stand-in for UnityEngine's AudioSource and AudioClip and UnityEngine.Audio.AudioMixer: they keep their
// state (playing until the clip's length has passed, pitch, the mixer's exposed parameters); nothing sounds.
// For Oblerio's src/ to build and run.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        float clip_end = -1f;
        float shot_end = -1f;

        // Audio runs in real time, whatever Time.timeScale is.
        public bool isPlaying
        {
            get { return Time.unscaledTime < clip_end || Time.unscaledTime < shot_end; }
        }

        public void Play()
        {
            if (clip != null)
                clip_end = loop ? float.PositiveInfinity : Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot != null)
                shot_end = Mathf.Max(shot_end, Time.unscaledTime + shot.length);
        }

        public void Stop()
        {
            clip_end = shot_end = -1f;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}
