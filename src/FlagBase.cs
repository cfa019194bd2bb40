/*
 * Runs one team's flag base on the client. It sends pickup and delivery requests when players
 * touch the flag or the base, and it applies the server's commit, reject, state, drop, return and
 * delivery messages to its Flag. Awake records the flag's home position, subscribes to the flag's
 * pickup event, finds the session and players manager, and pairs this base with the other FlagBase
 * in the scene. A delivery is detected locally when a player carrying the enemy flag reaches this
 * base while its own flag is home. The carried flag is then sent back to its recorded position
 * with particles, pooled effects and sounds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class FlagBase : NetworkComponent
    {
        /// <summary>
        /// The team that owns this base; players of any other team are treated as enemies who may
        /// take its flag.
        /// </summary>
        public RoomObjectID TeamID;
        public string FlagFX;
        public Flag Flag;
        public ParticleSystem BaseParticles;
        [HideInInspector]
        public Vector3 FlagPosition;

        /// <summary>
        /// The other team's base, set once in Awake and used to check and restore the enemy flag on
        /// delivery.
        /// </summary>
        private FlagBase enemy_base;
        private PlayersManager Players;
        private CaptureTheFlagGameSession session;

        protected override void Awake()
        {
            base.Awake();

            // Each server message type is routed to its handler on this base's network component.
            // The handlers are registered in Awake, before any Start runs.
            net.AddMessageHandler(NetworkMessageType.PickupCommit, OnPickupCommit);
            net.AddMessageHandler(NetworkMessageType.PickupReject, OnPickupReject);
            net.AddMessageHandler(NetworkMessageType.FlagState, OnFlagState);
            net.AddMessageHandler(NetworkMessageType.FlagDroped, OnFlagDroped);
            net.AddMessageHandler(NetworkMessageType.FlagReturned, OnFlagReturned);
            net.AddMessageHandler(NetworkMessageType.FlagDelivered, OnFlagDelivered);

            //Сохраняем нашу позицию
            FlagPosition = Flag.transform.position;

            //Подписываемся на события флага
            Flag.OnPickup += Flag_OnPickup;

            session = FindObjectOfType<CaptureTheFlagGameSession>();
            Players = FindObjectOfType<PlayersManager>();
            // Every base resets its flag when the match result comes in, whichever session
            // subclass is active.
            FindObjectOfType<MultiplayerGameSession>().OnMatchResult += Session_OnMatchResult;

            //Фильтруем базы врагов
            var bases = FindObjectsOfType<FlagBase>();
            // The pairing assumes two bases. If this base is first in the array it takes the
            // second one, and otherwise it takes the first one.
            if (bases[0] == this)
            {
                enemy_base = bases[1];
            }
            else
            {
                enemy_base = bases[0];
            }
        }

        private void Session_OnMatchResult(MatchResultInfo result)
        {
            RestoreFlag();
        }

        //Игрок решил поднять флаг
        private void Flag_OnPickup(Collider other)
        {
            // The request carries only the flag's UID; the server answers with PickupCommit or
            // PickupReject.
            var writer = net.InitWriter(NetworkMessageType.PickupRequest);
            writer.Write(Flag.net.UID);
            net.SendReliable(writer);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
                return;

            // This base reads both components from the same collider: the LocalPlayer supplies the
            // transform compared against the carrier, and the TeamPlayer supplies the team.
            var player = other.GetComponent<LocalPlayer>();
            var team_player = other.GetComponent<TeamPlayer>();
            // Players who have not been given a team are ignored in both branches.
            if (team_player.TeamID == RoomObjectID.None)
                return;

            //Найден вражеский игрок, значит мы наталкиваемся на вражеский флаг
            if (team_player.TeamID != TeamID)
            {
                // An enemy can take the flag from this base only while it sits at home, so a
                // carried or dropped flag sends no request here.
                if (Flag.State == TheFlagState.Base)
                {
                    var w = net.InitWriter(NetworkMessageType.PickupRequest);
                    w.Write(Flag.net.UID);
                    net.SendReliable(w);
                }
            }
            //Это наш флаг.
            else if (Flag.State == TheFlagState.Base)
            {
                // A delivery counts only when this base's own flag is at home and the enemy flag
                // is following this very player.
                if (enemy_base.Flag.FollowPlayer == player.transform)
                {
                    // The enemy flag is restored locally before the server confirms, so the
                    // carrier sees the capture at once; FlagDelivered then tells the server which
                    // flag came in.
                    enemy_base.Flag.Restore();
                    enemy_base.Flag.transform.position = enemy_base.FlagPosition;
                    // A particle lifetime of 1 marks a flag that is at home, and 0.1 marks one
                    // that has been taken.
                    enemy_base.BaseParticles.startLifetime = 1;

                    PoolManager.Pool(enemy_base.FlagFX, FlagPosition, Quaternion.identity);
                    PoolManager.Pool(enemy_base.FlagFX, enemy_base.FlagPosition, Quaternion.identity);
                    SoundManager.Play("enemy_PatrolMech_ShootMissile", FlagPosition);

                    var w = net.InitWriter(NetworkMessageType.FlagDelivered);
                    w.Write(enemy_base.Flag.net.UID);
                    net.SendReliable(w);
                }
            }
        }

        private void OnPickupCommit(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            //Наш запрос подтвержден сервером. Цепляем флаг
            Flag.Attach(Players.LocalPlayer.transform);
            // Short particle lifetime shows the base as empty while its flag is carried.
            BaseParticles.startLifetime = 0.1f;

            PoolManager.Pool(FlagFX, Flag.transform.position, Quaternion.identity);
            SoundManager.Play("enemy_FlyingBuzzer_ElectricRecharge_old1", Flag.transform.position);
        }

        private void OnPickupReject(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            // The payload is the id of the player who already holds the flag.
            int player_id = reader.ReadInt32();

            //Флаг уже подобран другим игроком
            if (Players.Players.ContainsKey(player_id))
            {
                var player = Players.Players[player_id];
                Flag.Attach(player.PlayerBody.transform);
            }

            BaseParticles.startLifetime = 0.1f;

            PoolManager.Pool(FlagFX, Flag.transform.position, Quaternion.identity);
            SoundManager.Play("enemy_FlyingBuzzer_ElectricRecharge_old1", Flag.transform.position);
        }

        private void OnFlagState(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            int flag_uid = reader.ReadInt32();
            // After the flag UID comes one byte of state; a Droped state is followed by a
            // position, and any other state by the carrier's player id.
            var state = (TheFlagState)reader.ReadByte();
            Flag.State = state;
            BaseParticles.startLifetime = 0.1f;

            if (state == TheFlagState.Droped)
            {
                var pos = reader.ReadVector3();
                Flag.Drop(pos);
            }
            else
            {
                int player_id = reader.ReadInt32();
                // A coroutine is used because the carrier may not be in Players yet, for example
                // while joining.
                StartCoroutine(AttachFlagToRemotePlayer(player_id));
            }
        }

        private IEnumerator AttachFlagToRemotePlayer(int player_id)
        {
            // Polls every 0.1 s with no time limit until the player id shows up in Players, then
            // attaches the flag to that player's body.
            while (!Players.Players.ContainsKey(player_id))
            {
                yield return new WaitForSeconds(0.1f);
            }

            var player = Players.Players[player_id];
            Flag.Attach(player.PlayerBody.transform);
        }

        private void OnFlagDroped(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            //где сброшен флаг.
            int flag_uid = reader.ReadInt32();
            // The payload is the flag UID and then the world position where the flag was dropped.
            var pos = reader.ReadVector3();

            Flag.Drop(pos);
        }

        //Возвращение флага на базу
        private void OnFlagReturned(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            int flag_uid = reader.ReadInt32();

            // Effects are pooled both where the flag was and at its home, so the return is shown
            // at both ends.
            PoolManager.Pool(FlagFX, Flag.transform.position, Quaternion.identity);
            PoolManager.Pool(FlagFX, FlagPosition, Quaternion.identity);
            SoundManager.Play("enemy_FlyingBuzzer_ElectricRecharge_old1", Flag.transform.position);

            RestoreFlag();
        }

        private void OnFlagDelivered(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            int flag_uid = reader.ReadInt32();

            FlagBase fb = null;
            // The UID decides which base's flag was delivered. If it is this base's flag, it goes
            // home and the sound plays at the enemy base; otherwise the enemy's flag goes home and
            // the sound plays here.
            if (Flag.net.UID == flag_uid)
            {
                fb = this;
                SoundManager.Play("enemy_PatrolMech_ShootMissile", enemy_base.FlagPosition);
            }
            else
            {
                fb = enemy_base;
                SoundManager.Play("enemy_PatrolMech_ShootMissile", FlagPosition);
            }

            // Both effects use the delivered flag's FX, one at each base's home position.
            PoolManager.Pool(fb.FlagFX, FlagPosition, Quaternion.identity);
            PoolManager.Pool(fb.FlagFX, enemy_base.FlagPosition, Quaternion.identity);

            //Возвращаем флаг обратно
            fb.RestoreFlag();
        }

        private void RestoreFlag()
        {
            // Restore clears FollowPlayer first, so Update does not pull the flag away from the
            // home position set next.
            Flag.Restore();
            Flag.transform.position = FlagPosition;
            BaseParticles.startLifetime = 1;
        }

    }
}
