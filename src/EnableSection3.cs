/*
 * Hides its EnableObjects at load. On the first player entry it deactivates DisableObjects,
 * activates EnableObjects and deactivates itself, so the swap runs once.
 */
using UnityEngine;

namespace Oblerio
{
	public class EnableSection3 : MonoBehaviour
	{
		public GameObject[] EnableObjects;
		public GameObject[] DisableObjects;

		/// <summary>
		/// Runs in Awake so the listed objects are already hidden before any Start runs.
		/// </summary>
		void Awake()
		{
			for (int i=0; i<EnableObjects.Length; ++i)
			{
				// Empty inspector slots are skipped here and in the trigger loops.
				if (EnableObjects[i] != null)
					EnableObjects[i].SetActive(false);
			}
		}

		void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("Player"))
				return;

			for (int i=0; i<DisableObjects.Length; ++i)
				if (DisableObjects[i] != null)
					DisableObjects[i].SetActive(false);
			
			for (int i=0; i<EnableObjects.Length; ++i)
				if (EnableObjects[i] != null)
					EnableObjects[i].SetActive(true);

			gameObject.SetActive(false);
		}
	}
}
