/*
 * Runs a survive session in which the player collects dropped points. DropPoint pools a pickup and
 * tracks it. Each pickup raises OnPointPickuped and updates every counter canvas. Reaching
 * PointCountTotal slows the game to 0.1 for three unscaled seconds and then completes the session.
 * A player death also adds health and ammo to the StateManager totals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class SurviveGameSession : MissionGameSession
    {
        /// <summary>
        /// Hidden from the inspector and raised only by HandleOnPickuped.
        /// </summary>
        [HideInInspector] public int PointCountPickuped;
        public int PointCountTotal = 100;
        public Transform[] EnemySpawnPoints;
        public string DropPrefabName;
        public event System.Action OnPointPickuped;

        protected SurvivePointPickupCounterCanvas[] canvases;
        private float exit_timeout;
        private List<BasePickup> dropped_pickups;


        protected override void Awake()
        {
            base.Awake();
            dropped_pickups = new List<BasePickup>();
            canvases = FindObjectsOfType<SurvivePointPickupCounterCanvas>();
        }

        protected override void OnPlayerDead(LocalPlayer player, int source_id)
        {
            // Adds 5 health and 10 ammo to the StateManager totals before the base death handling
            // runs.
            StateManager.HealthCount += 5;
            StateManager.AmmoCount += 10;
            base.OnPlayerDead(player, source_id);
        }

        protected override void OnGameOver()
        {
            AnalyticsApi.LogEvent(gameObject.name, "game.over", "points", PointCountPickuped.ToString(), "time", Timer.MissionTimeStr);
        }

        public void DropPoint(Vector3 pos)
        {
            var point = PoolManager.Pool(DropPrefabName, pos, Quaternion.identity) as BasePickup;
            // Each pickup is subscribed and tracked, so OnDisable can unhook it and return it to
            // the pool.
            point.OnPickuped += HandleOnPickuped;
            dropped_pickups.Add(point);
        }

        private void HandleOnPickuped(BasePickup pickup)
        {
            // The handler is unhooked, so a pooled pickup that is used again is not counted twice.
            pickup.OnPickuped -= HandleOnPickuped;

            PointCountPickuped++;

            if (dropped_pickups.Contains(pickup))
            {
                dropped_pickups.Remove(pickup);
            }

            if (OnPointPickuped != null)
                OnPointPickuped();

            foreach (var item in canvases)
            {
                item.UpdateCounter(PointCountPickuped, PointCountTotal);
            }

            // Equality fires only on the pickup that reaches the total exactly, so the exit
            // countdown starts once.
            if (PointCountPickuped == PointCountTotal)
            {
                exit_timeout = 3f;
                GameTime.Scale = 0.1f;
            }
        }

        private void Update()
        {
            if (exit_timeout > 0f)
            {
                // Unscaled time keeps the 3-second countdown at real speed while the game runs at
                // 0.1.
                exit_timeout -= Time.unscaledDeltaTime;
                if (exit_timeout <= 0f)
                {
                    GameTime.Scale = 1f;
                    FindObjectOfType<GameSession>().Complete();
                }
            }
        }

        protected virtual void OnDisable()
        {
            foreach (var item in dropped_pickups)
            {
                item.OnPickuped -= HandleOnPickuped;
                item.Release();
            }

            dropped_pickups.Clear();
        }
    }
}
