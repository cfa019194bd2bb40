/*
 * Per-player record: client ID, name and networked body object.
 */
namespace Oblerio
{
	public class PlayerInfo
	{
		public int ID;//ClientID
		public string Name;//Username

		public NetworkObject PlayerBody;
		
		public virtual void DelagateOwnedObjects (PlayerInfo pi)
		{
		}
	}
}
