/*
 * Keeps a step index from 0 to 4 for each volume name and maps it to a level from VolumeSteps. The
 * level is set on the audio mixer parameter of the same name, and the step is saved in PlayerPrefs
 * under that name. RestoreVolume loads the mixer from Resources and reapplies any saved step.
 * ChangeVolume clamps and applies a new step and returns its percentage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Oblerio
{
    public class VolumeSettings
    {
        public enum VolumeType
        {
            MusicVolume,
            EffectsVolume
        }

        static AudioMixer AudioMixer;
        static float[] VolumeSteps;
        static Dictionary<string, int> current_volume_step;

        static VolumeSettings ()
        {
            // The step index selects the mixer level; both volumes start at the top step 4, which
            // maps to level 0.
            VolumeSteps = new float[] { -100.0f, -25.0f, -12.0f, -6.0f, 0.0f };

            current_volume_step = new Dictionary<string, int>()
            {
                { "MusicVolume", 4 },
                { "EffectsVolume", 4 }
            };

        }

        public static void RestoreMusicVolume ()
        {
            RestoreVolume("MusicVolume");
        }

        public static void RestoreEffectsVolume ()
        {
            RestoreVolume("EffectsVolume");
        }

        public static void RestoreVolume (string name)
        {
            if (AudioMixer == null)
            {
                AudioMixer = Resources.Load<AudioMixer>("HardcodeMixer");
            }

            if (PlayerPrefs.HasKey(name))
            {
                current_volume_step[name] = PlayerPrefs.GetInt(name);

                var db = VolumeSteps[current_volume_step[name]];
                AudioMixer.SetFloat(name, db);
            }
        }

        public static int GetVolumePercentage (string name)
        {
            if (current_volume_step.ContainsKey(name))
            {
                // Each step is worth 25 percent, so step 3 gives 75; names not in the table report
                // 100.
                return current_volume_step[name] * 25;
            }
            else
            {
                return 100;
            }
        }

        public static int ChangeVolume (string name, int delta)
        {
            // The step is clamped to 0..4 after adding, so step 4 plus 1 stays 4 and step 1 minus
            // 3 becomes 0.
            current_volume_step[name] += delta;

            if (current_volume_step[name] > 4)
                current_volume_step[name] = 4;

            if (current_volume_step[name] < 0)
                current_volume_step[name] = 0;

            var db = VolumeSteps[current_volume_step[name]];
            AudioMixer.SetFloat(name, db);

            PlayerPrefs.SetInt(name, current_volume_step[name]);
            PlayerPrefs.Save();

            return GetVolumePercentage(name);
        }

    }
}
