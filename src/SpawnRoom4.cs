/*
 * Sets Name to Room4 after base Awake, so SpawnRoom loads that room on Start.
 */
using UnityEngine;

namespace Oblerio {

	public class SpawnRoom4 : SpawnRoom {

		protected override void Awake () {
			base.Awake();
			Name = "Room4";
		}

	}

}
