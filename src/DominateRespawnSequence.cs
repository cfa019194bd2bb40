/*
 * Wraps the base respawn: a fade-out fires one second in, running alongside the base sequence, and
 * the screen fades back in once that sequence ends.
 */
using UnityEngine;
using System.Collections;


namespace Oblerio
{
	public class DominateRespawnSequence : RespawnSequence
	{
		protected override IEnumerator exec(LocalPlayer player, float timeout)
		{
			StartCoroutine(FadeOut());

			yield return base.exec(player, timeout);

			Fade.FadeIn();
		}

		private IEnumerator FadeOut()
		{
			yield return new WaitForSeconds(1f);
			Fade.FadeOut(null);
		}
	} // class DominateRespawnSequence
} // namespace Oblerio
