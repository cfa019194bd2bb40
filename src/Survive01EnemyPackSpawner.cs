/*
 * Spawns a pack of Count PrefabName enemies whenever the session's picked-up point count equals a
 * configured Point. It also checks once at Start, so a pack whose Point matches the count at that
 * moment spawns at once. Duplicate Points make Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio {

	public class Survive01EnemyPackSpawner : Survive01EnemySpawner {

		public string PrefabName;
		public EnemyPack[] SpawnAtPoints;
		Dictionary<int, int> points = new Dictionary<int, int>();

		protected override void Start () {
			base.Start();
			foreach (var pack in SpawnAtPoints) {
				points.Add(pack.Point, pack.Count);
			}
			session.OnPointPickuped += Session_OnPointPickuped;
			Session_OnPointPickuped();
		}

		void Session_OnPointPickuped () {
			if (points.ContainsKey(session.PointCountPickuped)) {
				spawn_pack(PrefabName, points[session.PointCountPickuped]);
			}
		}

		[System.Serializable]
		public class EnemyPack {
			public int Point, Count;
		}

	}

}
