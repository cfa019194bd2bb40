/*
 * Dispatches a received packet to the handler registered for its first byte, which is read as the
 * message type; unknown types are only logged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
	public class NetworkConnectionMessageHandlers : Dictionary<NetworkMessageType, NetworkConnectionMessage>
	{
		public void ExecuteHandler (NetworkConnection connection, int channel_id, byte[] data)
		{
			NetworkReader reader = new NetworkReader(data);
			NetworkMessageType type = reader.ReadMessageType();

			if ( ContainsKey(type) ) 
			{
				// The handler gets the reader already past the type byte, along with the raw data.
				this[type](connection, reader, channel_id, data);
			}
			else
			{
				Debug.LogError("MessageHandlers undefined: " + type);
			}
		}
	}
}
