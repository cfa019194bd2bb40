/*
 * Sets Name to Room2 after base Awake, so SpawnRoom loads that room on Start.
 */
using UnityEngine;

namespace Oblerio {

	public class SpawnRoom2 : SpawnRoom {
		protected override void Awake () {
			base.Awake();
			Name = "Room2";
		}
	}

}
