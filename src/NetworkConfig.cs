/*
 * Holds static network settings shared across the client as mutable fields.
 */
namespace Oblerio
{
	public class NetworkConfig
	{
		public static int BroadcastKey = 9;
		
		public static int ClientPort = 11000;
		public static byte NetworkDropThreshold = 95;
		public static byte MaxConnectionAttempt = 100;
	}
}
