/*
 * Sets Name to Room3 after base Awake, so SpawnRoom loads that room on Start.
 */
using UnityEngine;

namespace Oblerio {

	public class SpawnRoom3 : SpawnRoom {

		protected override void Awake () {
			base.Awake();
			Name = "Room3";
		}
	}

}
