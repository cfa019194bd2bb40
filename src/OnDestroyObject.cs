/*
 * OnDead raises OnDestroyEvent once with this object, then clears all listeners.
 */
using System;
using UnityEngine;

namespace Oblerio
{
	public class OnDestroyObject : MonoBehaviour {

		public event Action<OnDestroyObject> OnDestroyEvent;

		public void OnDead () {
			if(OnDestroyEvent != null) OnDestroyEvent(this);
			OnDestroyEvent = null;
		}
	}	
}
