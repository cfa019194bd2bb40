/*
 * Runs a mission with an optional limit on lives and an optional mission level. Awake works out
 * the level and fills the completion record before the base session starts. Each death either uses
 * the base handling or spends a life, and spending the last life runs the game-over sequence
 * instead. Completion raises the level and game over may lower it; both store the mission time in
 * the record.
 */
using UnityEngine;

namespace Oblerio
{
    public class MissionGameSession : GameSession
    {
        [Header("MissionLevel")]
        public bool UseMissionLevel;
        public int MissionLevel = -1;

        [Space]
        public int LifeCount;

        [HideInInspector]
        public MissionCompleteParams CompleteParams;
        

        protected override void Awake()
        {
            // -1 means no level was set in the inspector, so the level stored for the active scene
            // is looked up.
            if (MissionLevel == -1)
            {
                MissionLevel = MissionStats.GetLevel(Game.ActiveScene);
            }
            
            CompleteParams = MissionCompleteParams.Create();
            CompleteParams.Scene = Game.ActiveScene;
            // The record keeps -1 as its level when level tracking is off.
            CompleteParams.Level = UseMissionLevel ? MissionLevel : -1;
            
            base.Awake();
        }

        protected override void OnPlayerBodySpawn(LocalPlayer player)
        {
            base.OnPlayerBodySpawn(player);
            if (LifeCount > 0)
            {
                HudLogCanvas.Write("LIFE: " + LifeCount, 3);
            }
        }

        protected override void OnPlayerDead(LocalPlayer player, int source_id)
        {
            // A count of zero, either never set or already spent, skips life accounting and uses
            // the base death handling.
            if (LifeCount == 0)
            {
                base.OnPlayerDead(player, source_id);
            }
            else
            {
                LifeCount--;
                // Example: with 2 lives, the first death leaves 1 and respawns; the second leaves
                // 0 and runs game over without the base death handling.
                if (LifeCount == 0)
                {
                    OnGameOver();
                    GameOverSequence.Exec(player);
                }
                else
                {
                    // The message appears one second after the respawn timeout has passed.
                    Invoke("ShowMinusOneLife", RespawnSequence.RespawnTimeout + 1);
                    base.OnPlayerDead(player, source_id);
                }
            }
        }

        protected virtual void ShowMinusOneLife()
        {
            HudLogCanvas.Write("LIFE: -1 (" + LifeCount + ")", 3);
        }

        protected override void OnComplete()
        {
            CompleteParams.Time = Timer.MissionTime;
            if (UseMissionLevel)
            {
                CompleteParams.NewLevel = MissionStats.LevelUp(Game.ActiveScene, Timer.MissionTimeStr);
            }
            base.OnComplete();
        }

        protected virtual void OnGameOver()
        {
            CompleteParams.Time = Timer.MissionTime;
            if (UseMissionLevel)
            {
                if (GameConfig.Data.EnableMissionLevelDown)
                {
                    CompleteParams.NewLevel = MissionStats.LevelDown(Game.ActiveScene, Timer.MissionTimeStr);
                }
                else
                {
                    CompleteParams.NewLevel = CompleteParams.Level;
                }
            }
            
            LogGameOver();
        }

        protected virtual void LogGameOver()
        {
            AnalyticsApi.LogEvent(gameObject.name, "game.over", "time", Timer.MissionTimeStr);
        }
    }
}
