/*
 * When its section becomes active, prewarms each child particle system by one second and then
 * starts it.
 */
using UnityEngine;


namespace Oblerio
{
	public class Collect3Lazer : SectionMember
	{
		protected override void OnActive()
		{
			base.OnActive();

			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in particles)
			{
				p.Simulate(1f);
				p.Play();
			}
		}
	} // class Collect3Lazer
} // namespace Oblerio
