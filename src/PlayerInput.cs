/*
 * Keeps one static, name-keyed table of input actions shared by every PlayerInput subclass, and
 * defines the base action whose flags and value subclasses override or refresh in Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
	public abstract class PlayerInput : MonoBehaviour
	{
		public static Dictionary<string, PlayerInputAction> actions = new Dictionary<string, PlayerInputAction>();

		public static PlayerInputAction GetAction(string name)
		{
			// Actions and axes share this one dictionary, so both lookups find either kind; a
			// missing name logs and yields null.
			if (actions.ContainsKey(name))
				return actions[name];
			else
				Debug.Log("[PlayerInput.GetAction] no action: " + name);
			return null;
		}

		public static PlayerInputAction GetAxis(string name)
		{
			if (actions.ContainsKey(name))
				return actions[name];
			else
				Debug.Log("[PlayerInput.GetAxis] no axis: " + name);
			return null;
		}
	}

	public abstract class PlayerInputAction
	{
		public virtual void Update()
		{
		}

		public virtual bool IsPressed { get; set; }
		public virtual bool WasPressed { get; set; }
		public virtual float Value { get; set; }
	}
}
