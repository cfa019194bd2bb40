/*
 * Lets an object be switched on and off by sections, whose member search reads IgnoreSections and
 * LinkToSection.
 */
using UnityEngine;

namespace Oblerio
{
	[DisallowMultipleComponent]
	public class SectionMember : MonoBehaviour 
	{
		public bool IgnoreSections = false;
		public Section LinkToSection = null;
		[HideInInspector]
		public bool IsActive = true;
		
		/// <summary>
		/// IsActive is set before the virtual hook runs, so overrides see the new state.
		/// </summary>
		public void Active()
		{
			IsActive = true;
			OnActive();
		}

		public void Deactive()
		{
			IsActive = false;
			OnDeactive();
		}

		protected virtual void OnActive()
		{
			gameObject.SetActive(true);
		}

		protected virtual void OnDeactive()
		{
			gameObject.SetActive(false);
		}
	}
}
