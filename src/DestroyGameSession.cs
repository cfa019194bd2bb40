/*
 * Counts every DestroyTarget in the scene at start, subscribes to each one's destruction event and
 * logs progress, logging a win message once the destroyed count reaches the total.
 */
using UnityEngine;

namespace Oblerio
{
	public class DestroyGameSession : MissionGameSession
	{
		[HideInInspector]
		public int TargetCountTotal;
		[HideInInspector]
		public int TargetCountDestroyed;

		void Start()
		{
			DestroyTarget[] objs = FindObjectsOfType<DestroyTarget>();
			TargetCountTotal = objs.Length;

			for (int i=0; i<objs.Length; ++i)
			{
				objs[i].OnDestroy += OnDestroyed;
			}
		}

		void OnDestroyed(DestroyTarget target)
		{
			// Detaches from the target as it goes, so no handler stays attached to a destroyed
			// object.
			target.OnDestroy -= OnDestroyed;

			TargetCountDestroyed++;
			// With 3 targets, the first two destructions log 1/3 and 2/3, and the third logs the
			// win.
			if (TargetCountDestroyed == TargetCountTotal)
			{
				Debug.Log("WIN!!!");
			}
			else
			{
				Debug.Log(TargetCountDestroyed + "/" + TargetCountTotal);
			}
		}
	}
}
