/*
 * Data passed to match-result listeners: the winner, display text and whether this client won.
 */
namespace Oblerio
{
public class MatchResultInfo
{
	public RoomObjectID WinTeamID;
	public int WinPlayerID = -1;
	public string Message;
	public bool YouWin;
}
}
