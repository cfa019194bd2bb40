/*
 * Marks a spawn point as belonging to the team in TeamID.
 */
using UnityEngine;

namespace Oblerio
{
public class TeamSpawnPoint : MonoBehaviour
{
	public RoomObjectID TeamID;
}
}
