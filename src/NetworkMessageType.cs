/*
 * Message kinds used across networking. Their implicit values count from 0 in declaration order,
 * so inserting or reordering members changes the number of every later member.
 */
namespace Oblerio
{
    public enum NetworkMessageType
    {
        Direct,
        LoadScene,
        ClientInfo,
        ClientKick,
        JoinRoom,
        LeaveRoom,
        OnlinePlayersCount,
        OnlineClientsCount,
        InviteToMultiplayer,
        IncompatibleClient,
        DisconnectRemote,
        GameSessionStart,
        GameSessionWin,
        GameSessionFail,
        GameSessionResult,
        StartMatch,
        StopMatch,
        AddMatchTime,
        DeviceHealth,
        JoinTeam,
        SpawnObjects,
        /// <summary>
        /// The flag messages cover state, drop, return and delivery.
        /// </summary>
        FlagState,
        FlagDroped,
        FlagReturned,
        FlagDelivered,
        TransformRemote,
        Test1,
        ApplyHit,
        BoxApplyHit,
        BoxPosition,
        BoxPositionStop,
        ServerOn,
        ServerOff,
        PlayerSpawn,
        PlayerPosition,
        PlayerDead,
        PlayerRespawn,
        PlayerGrounded,
        SpawnObject,
        ChangeOwner,
        AmmoSpawn,
        PickupReset,
        PickupRequest,
        PickupCommit,
        PickupReject,
        ScoresInit,
        ScoresUpdate,
        /// <summary>
        /// Each weapon type has a paired Shoot and Empty message, plus a separate ShootEmptySlot.
        /// </summary>
        ShootHandgun,
        ShootHandgunEmpty,
        ShootAssaultRifle,
        ShootAssaultRifleEmpty,
        ShootHeavyRifle,
        ShootHeavyRifleEmpty,
        ShootShootgun,
        ShootShootgunEmpty,
        ShootEmptySlot,
        SceneLoaded,
        CoopSyncButton,
        ChangeRoom,
        ChangeRoomScene,
        ActiveRooms,
        EnterPlatform,
        ClickPlatform,
        HoldPlatform,
        ReleasePlatform
    }
}
