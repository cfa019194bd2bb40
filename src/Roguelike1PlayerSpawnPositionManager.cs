/*
 * Picks the player's respawn spot in the current room: the spawn point farthest from the player
 * that allows the player and has no collider tagged Lazer within 2 units of a spot one unit above
 * it. Each point's PlayerDistance is stored first. The room's array is then sorted ascending
 * through PointComparer and scanned from its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {

	public class Roguelike1PlayerSpawnPositionManager : PlayerSpawnPositionManager {

		Roguelike1GameSession session;
		PointComparer point_comparer = new PointComparer();

		public class PointComparer : IComparer<Roguelike1EnemySpawnPoint> {
			public int Compare (Roguelike1EnemySpawnPoint x, Roguelike1EnemySpawnPoint y) {
				return x.PlayerDistance.CompareTo(y.PlayerDistance);
			}
		}

		protected override void Awake () {
			base.Awake();
			session = GetComponent<Roguelike1GameSession>();
		}

		protected override Transform GetSpawnPoint () {
			// Returns null when the session, player or room is missing, and also at the end when
			// no point qualifies.
			if (session == null || session.Player == null || session.CurrentRoom == null) return null;
			var player_pos = session.Player.transform.position;
			var points = session.CurrentRoom.SpawnPoints;
			foreach (var point in points) {
				point.PlayerDistance = Vector3.Distance(player_pos, point.transform.position);
			}
			// Sorting in place reorders the room's own SpawnPoints array, so its order changes
			// after every call.
			Array.Sort(points, point_comparer);
			for (int i = points.Length - 1; i >= 0; i--) {
				var point = points[i];
				if (!point.AllowForPlayer) continue;
				var cols = Physics.OverlapSphere(point.transform.position + Vector3.up, 2f);
				bool is_free = true;
				foreach (var col in cols) {
					if (col.CompareTag("Lazer")) {
						is_free = false;
						break;
					}
				}
				if (is_free) {
					return point.transform;
				}
			}
			return null;
		}
	}

}
