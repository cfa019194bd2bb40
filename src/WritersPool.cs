/*
 * Static pool of NetworkWriter objects: Get reuses the most recently released writer, or creates
 * one when the pool is empty, and writes the message type into it first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class WritersPool
    {
        /// <summary>
        /// Shared by all callers through static members; there is no size limit.
        /// </summary>
        static List<NetworkWriter> items = new List<NetworkWriter>();

        public static NetworkWriter Get(NetworkMessageType type)
        {
            NetworkWriter writer = null;

            int count = items.Count;
            if (count == 0)
            {
                writer = new NetworkWriter();
            }
            else
            {
                // Taking from the end means removing the item shifts no other entries.
                writer = items[count - 1];
                items.RemoveAt(count - 1);
            }

            // Every writer from Get starts with the message type, so callers write only the
            // payload after it.
            writer.Write(type);

            return writer;
        }

        public static void Release(NetworkWriter writer)
        {
            // The caller must not use the writer after releasing it, since a later Get may hand it
            // out again.
            items.Add(writer);
        }

    }
}
