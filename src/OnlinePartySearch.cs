/*
 * After a three-second delay, connects the ServerConnection on the same object to the configured
 * address. Whenever it drops, it reconnects after AutoReconnectInterval seconds, unless the
 * interval is zero or less.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class OnlinePartySearch : MonoBehaviour
    {
        public float AutoReconnectInterval;

        ServerConnection connection;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(3);
            if (enabled)
            {
                connection = GetComponent<ServerConnection>();
                connection.OnDisconnected += Connection_OnDisconnected;
                Connect();
            }
        }

        void Connect()
        {
            // Skips when a broadcast already started a connection, which avoids Connect's error
            // log.
            if (connection.connecting || connection.connected) return;
            connection.Connect(Config.ServerIP, Config.ServerPort);
        }

        void Connection_OnDisconnected()
        {
            if (AutoReconnectInterval > 0) Invoke(nameof(Connect), AutoReconnectInterval);
        }
    }
}
