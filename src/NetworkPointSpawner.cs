/*
 * Spawns pooled point pickups. After the base commit releases the item, it reads the scoring
 * player and team IDs and shows them in the HUD log.
 */
using UnityEngine.Networking;

namespace Oblerio
{
public class NetworkPointSpawner : NetworkSpawner<NetworkPointPickup>
{
	protected override string PrefabName { get { return "NetworkPointPickup"; } }
	protected override RoomObjectType ObjectType { get { return RoomObjectType.Point; } }



	protected override void OnPickupCommit( PlayerInfo pi, NetworkMessageType type, NetworkReader reader, int item_uid )
	{
		base.OnPickupCommit( pi, type, reader, item_uid );

		// These two IDs follow the item UID in the commit message.
		var player_id = reader.ReadInt32();
		var team_id = reader.ReadInt32();
		HudLogCanvas.Write( "SCORE: " + player_id + "/" + team_id, 4 );
	}
}
}
