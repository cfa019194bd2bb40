/*
 * Each frame, casts a ray from CameraDirection along its forward axis and places this marker at
 * the nearest qualifying hit, or at the full Distance when nothing is hit. Hits are sorted nearest
 * first with the nested comparer. Hits on colliders tagged Player and on triggers are skipped, and
 * so is any hit not at least one unit beyond the spawned player. The player reference arrives
 * through the PlayerBodySpawn callback registered in Start. The static AimedObjectName exposes the
 * name of the aimed object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class Aim : MonoBehaviour
    {
        public Transform CameraDirection;
        public float Distance = 200;
        /// <summary>
        /// Static, so one value is shared by every instance; it holds the aimed object's name, or a
        /// placeholder text when the ray hits nothing.
        /// </summary>
        public static string AimedObjectName;
        public GameObject FpsCounterCanvasPrefab;
        /// <summary>
        /// Reused every frame so that sorting does not allocate a new list.
        /// </summary>
        private List<RaycastHit> hit_list = new List<RaycastHit>();
        RayHitComparer hit_comparer;

        Player player;

        private void Awake()
        {
            
        }

        private void Start()
        {
            hit_comparer = new RayHitComparer();
            transform.position = CameraDirection.position + CameraDirection.forward * Distance;

            var spawn = FindObjectOfType<PlayerBodySpawn>();
            if (spawn != null)
            {
                // Until this callback fires, player is null and Update skips the player-distance
                // filter.
                spawn.OnSpawn(OnPlayerBodySpawn);
            }

            if (FpsCounterCanvasPrefab != null)
            {
                GameObject go = Instantiate(FpsCounterCanvasPrefab);
                go.transform.SetParent(transform, false);
            }
        }

        void OnPlayerBodySpawn(Player player)
        {
            this.player = player;
        }

        private void Update()
        {
            // RaycastAll gives no order guarantee, hence the sort below.
            var hits = Physics.RaycastAll(
                CameraDirection.position,
                CameraDirection.forward,
                Distance,
                GameConfig.Data.ShootLayerMask);
            if (hits.Length == 0)
            {
                transform.localScale = Vector3.one;
                transform.position = CameraDirection.position + CameraDirection.forward * Distance;
                AimedObjectName = "[hits = null]";
                return;
            }

            hit_list.Clear();
            hit_list.AddRange(hits);
            hit_list.Sort(hit_comparer);

            for (int i = 0; i < hit_list.Count; i++)
            {
                var hit = hit_list[i];
                if (hit.collider.CompareTag("Player")) continue;
                if (hit.collider.isTrigger) continue;

                if (player != null)
                {
                    float camera_to_player = Vector3.Distance(player.transform.position, CameraDirection.position);
                    // Skips hits inside the player's reach; with the player 3 units from the
                    // camera, hits at 4 or nearer are ignored.
                    if (camera_to_player + 1f > hit.distance) continue;
                }

                // Scale grows with distance: a hit at 50 with Distance 200 gives 0.25. If the loop
                // skips every hit, last frame's placement and name remain.
                transform.localScale = Vector3.one * (hit.distance / Distance);
                transform.localPosition = Vector3.forward * hit.distance;
                AimedObjectName = hit.collider.gameObject.name;
                break;
            }
        }

        private void Update1()
        {
        }

        public class RayHitComparer : IComparer<RaycastHit>
        {
            public int Compare(RaycastHit x, RaycastHit y)
            {
                return x.distance.CompareTo(y.distance);
            }
        }
    }
}
