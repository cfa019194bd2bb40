/*
 * Creates one copy of the Source prefab at this object's position and rotation when it wakes.
 */
using UnityEngine;

namespace Oblerio {

	public class CloneRoom : MonoBehaviour {

		public GameObject Source;

		void Awake () {
			GameObject.Instantiate(Source, transform.position, transform.rotation);
		}
	
	}

}
