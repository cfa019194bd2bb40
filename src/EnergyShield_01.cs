/*
 * On player entry, deactivates every non-null object in DisableObjects and then its own
 * GameObject, so it fires once.
 */
using UnityEngine;

namespace Oblerio
{
	public class EnergyShield_01 : MonoBehaviour
	{
		public GameObject[] DisableObjects;

		void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("Player"))
				return;

			for (int i=0; i<DisableObjects.Length; ++i)
				if (DisableObjects[i] != null)
					DisableObjects[i].SetActive(false);

			gameObject.SetActive(false);
		}
	}
}
