/*
 * Sets Name to PassLeft after base Awake, so SpawnRoom loads that room on Start.
 */
using UnityEngine;

namespace Oblerio {

	public class SpawnPassLeft : SpawnRoom {
		
		protected override void Awake () {
			base.Awake();
			Name = "PassLeft";
		}

	}

}
