/*
 * Adds typed reads and writes to Unity's NetworkReader and NetworkWriter for the game's enum
 * values, each sent as a single byte or an Int32.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
	public static class NetworkReaderWriterExtensions {

		public static NetworkMessageType ReadMessageType (this NetworkReader reader)
		{
			return (NetworkMessageType)reader.ReadByte();
		}
		
		public static RoomObjectID ReadRoomObjectID (this NetworkReader reader)
		{
			return (RoomObjectID)reader.ReadInt32();
		}
		
		public static RoomObjectType ReadSpawnedType (this UnityEngine.Networking.NetworkReader reader)
		{
			return (RoomObjectType)reader.ReadByte();
		}
		
		public static GameMode ReadGameMode (this NetworkReader reader)
		{
			return (GameMode)reader.ReadByte();
			
		}
		
		public static void Write (this NetworkWriter writer, NetworkMessageType type)
		{
			// Writing a message type rewinds the writer first, so the type byte always starts a
			// fresh message and any earlier content is overwritten.
			writer.SeekZero();
			writer.Write((byte)type);
		}

		public static void Write (this NetworkWriter writer, RoomObjectID uid)
		{
			writer.Write((int)uid);
		}
		
		public static void Write (this NetworkWriter writer, RoomObjectType type)
		{
			writer.Write((byte)type);
		}

		public static void Write (this NetworkWriter writer, GameMode type)
		{
			writer.Write((byte)type);
		}
		
		/// <summary>
		/// Reads out the writer's array, then hands the writer to WritersPool; callers work with
		/// the returned array rather than the writer afterwards.
		/// </summary>
		public static byte[] Release (this NetworkWriter writer)
		{
			byte[] data = writer.AsArray();
			WritersPool.Release(writer);
			return data;
		}
	}
}
