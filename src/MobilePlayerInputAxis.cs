/*
 * Reads a named Unity input axis afresh on every Value get; only the getter is overridden.
 */
using UnityEngine;

namespace Oblerio
{
	public class MobilePlayerInputAxis : PlayerInputAction
	{
		string axis_name;

		public MobilePlayerInputAxis(string axis_name)
		{
			this.axis_name = axis_name;
		}

		public override float Value
		{
			get
			{
				return Input.GetAxis(axis_name);
			}
		}
	}
}
