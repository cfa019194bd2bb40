/*
 * A plain holder pairing a damage amount with the transform it came from.
 */
using UnityEngine;

namespace Oblerio
{
	public class DamageInfo
	{
		public Transform From;
		public float Amount;
		
		public DamageInfo(Transform from, float Amount)
		{
			this.From = from;
			this.Amount = Amount;
		}
	}
}
