/*
 * A pooled hit effect that, when activated, schedules its own release after AutoReleaseTime,
 * flashes its light for one frame and plays a random clip from Sounds.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class BulletHitFX : PoolItem
	{
		public AudioClip[] Sounds;
		public Light Light;
		public float AutoReleaseTime;

		public override void Activate()
		{
			base.Activate();

			AutoRelease(AutoReleaseTime);
			StartCoroutine(FlashLight());

			if (Sounds.Length > 0)
			{
				// Random.Range with int arguments excludes the upper bound, so the index stays
				// within Sounds.
				int index = UnityEngine.Random.Range(0, Sounds.Length);
				gameObject.GetComponent<AudioSource>().PlayOneShot(Sounds[index]);
			}
		}

		protected IEnumerator FlashLight()
		{
			// Places the light one unit in front of the effect along its forward axis.
			Light.transform.position = transform.position + transform.forward;
			Light.enabled = true;
			
			yield return null;
			Light.enabled = false;
		}
	}
}
