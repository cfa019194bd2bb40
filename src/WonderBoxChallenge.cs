/*
 * Exposes a Level number and an array of GameObjectSpawner references; Start has an empty body.
 */
using UnityEngine;

namespace Oblerio {
	public class WonderBoxChallenge : MonoBehaviour {

		public int Level;
		public GameObjectSpawner[] WonderBoxes;

		void Start () {
		
		}
		
		
	}

}
