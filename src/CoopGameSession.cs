/*
 * Client co-op session. It follows server ChangeRoom messages by storing the new room id and
 * joining that mode's room. SyncButton sends a pressed button's index to the server on the
 * reliable channel.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class CoopGameSession : MultiplayerGameSession
    {
        /// <summary>
        /// Subclasses such as Coop1GameSession override this to pick a different co-op mode.
        /// </summary>
        public override GameMode Mode { get { return GameMode.CoopLobby1; } }

        protected override void Start()
        {
            base.Start();

            net.AddMessageHandler(NetworkMessageType.ChangeRoom, OnChangeRoom);
        }

        private void OnChangeRoom(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
        {
            // The payload is a GameMode followed by an Int32 room id, read in that order.
            GameMode mode = reader.ReadGameMode();
            int room_id = reader.ReadInt32();

            Debug.Log("OnChangeRoom: " + mode);

            // The room id is stored before JoinRoom so the join can see the new room.
            ClientManager.State.RoomID = room_id;
            Players.JoinRoom(mode);
        }

        /// <summary>
        /// Sends one CoopSyncButton message that carries only the button index.
        /// </summary>
        public void SyncButton(int index)
        {
            Debug.Log("SyncButton: " + index);
            var writer = net.InitWriter(NetworkMessageType.CoopSyncButton);
            writer.Write(index);
            net.SendReliable(writer);
        }

    }
}
