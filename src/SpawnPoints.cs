/*
 * Collects every GameObject tagged SpawnPoint when the scene starts.
 */
using UnityEngine;

namespace Oblerio
{
	public class SpawnPoints : MonoBehaviour
	{
		[HideInInspector]
		public GameObject[] Points;

		void Start()
		{
			Points = GameObject.FindGameObjectsWithTag("SpawnPoint");
		}
	}
}
