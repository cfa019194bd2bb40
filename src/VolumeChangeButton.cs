/*
 * Menu button that steps a music or effects volume by VolumeDelta and shows the resulting
 * percentage in VolumeText. It aligns to its parent's position and forward direction. Changes to
 * the effects volume also play a sample gun sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class VolumeChangeButton : MenuButton
    {
        public VolumeSettings.VolumeType VolumeType;
        public int VolumeDelta;
        public Text VolumeText;

        public override Vector3 AlignPosition
        {
            get
            {
                return transform.parent.position;
            }
        }

        public override Vector3 AlignDirection
        {
            get
            {
                return transform.parent.forward;
            }
        }

        protected override void Start ()
        {
            base.Start();

            // Only buttons with a positive delta fill in the starting percentage.
            if (VolumeDelta > 0)
            {
                VolumeText.text = VolumeSettings.GetVolumePercentage(VolumeType.ToString()) + "%";
            }
        }

        protected override void OnClick ()
        {
            VolumeText.text = VolumeSettings.ChangeVolume(VolumeType.ToString(), VolumeDelta) + "%";

            if (VolumeType == VolumeSettings.VolumeType.EffectsVolume)
            {
                StartCoroutine(PlayEffectsSound());
            }
        }

        IEnumerator PlayEffectsSound ()
        {
            // Waits two frames after the mixer change before playing the sample sound.
            yield return null;
            yield return null;

            SoundManager.Play("gun1");
        }

    }
}
