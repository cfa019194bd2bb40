/*
 * Wraps one connection ID on a NetworkSocket. Sends and disconnects go through the socket with
 * this ID, while incoming data and disconnect notices are pushed in through Receive and
 * Disconnected, which raise the events.
 */
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace Oblerio
{
	public class NetworkConnection
	{
		public NetworkSocket Socket;
		public int ID;
		public int Port;
		public string Address;
		
		public void Receive (int channel_id, byte[] data)
		{
			if ( OnReceive != null ) 
				OnReceive(this, channel_id, data);
		}
		
		public void Send (int channel_id, byte[] data)
		{
			Socket.Send(ID, channel_id, data);
		}
		
		public void Disconnect ()
		{
			Socket.Disconnect(ID);
		}
		
		public void Disconnected ()
		{
			if ( OnDisconnect != null)
				OnDisconnect(this);

			// Handlers are cleared after the disconnect notice, so subscribers are released and a
			// later Receive raises nothing.
			OnReceive = null;
			OnDisconnect = null;
		}
		
		public event Action<NetworkConnection, int, byte[]> OnReceive;
		public event Action<NetworkConnection> OnDisconnect;
	}
}
