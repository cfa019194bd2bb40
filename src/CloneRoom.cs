using UnityEngine;

namespace Oblerio {

	public class CloneRoom : MonoBehaviour {

		public GameObject Source;

		void Awake () {
			var new_obj = GameObject.Instantiate(Source, transform.position, transform.rotation);
		}
	
	}

}
