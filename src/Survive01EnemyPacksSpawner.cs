/*
 * Groups the configured packs by point count, so several enemy types can spawn at the same total.
 * On each pickup event, and once at Start, every pack listed under the current PointCountPickuped
 * is spawned in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {

	public class Survive01EnemyPacksSpawner : Survive01EnemySpawner {

		public EnemyPack[] Packs;
		Dictionary<int, List<EnemyPack>> packs = new Dictionary<int, List<EnemyPack>>();

		protected override void Start () {
			base.Start();
			foreach (var pack in Packs) {
				// Packs sharing a Point accumulate in one list rather than replacing each other.
				if (!packs.ContainsKey(pack.Point)) {
					packs.Add(pack.Point, new List<EnemyPack>());
				}
				var point_packs = packs[pack.Point];
				point_packs.Add(pack);
			}
			session.OnPointPickuped += Session_OnPointPickuped;
			Session_OnPointPickuped();
		}

		void Session_OnPointPickuped () {
			if (packs.ContainsKey(session.PointCountPickuped)) {
				var point_packs = packs[session.PointCountPickuped];
				foreach (var pack in point_packs) {
					spawn_pack(pack.Type, pack.Count);
				}
			}
		}

		[Serializable]
		public class EnemyPack {
			public int Point;
			public string Type;
			public int Count;
		}
	}

}
