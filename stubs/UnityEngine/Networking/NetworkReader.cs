// Stand-in for UnityEngine.Networking.NetworkReader: reads back NetworkWriter's little-endian format
// from a byte array, for Oblerio's src/ to build and run.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public int Position { get { return position; } }
        public int Length { get { return buffer.Length; } }

        ReadOnlySpan<byte> Take(int count)
        {
            if (position + count > buffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader: read of " + count + " bytes at " + position + " is past the end (" + buffer.Length + ")");
            }
            ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(buffer, position, count);
            position += count;
            return span;
        }

        public byte ReadByte() { return Take(1)[0]; }
        public bool ReadBoolean() { return Take(1)[0] != 0; }
        public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
        public long ReadInt64() { return BinaryPrimitives.ReadInt64LittleEndian(Take(8)); }
        public float ReadSingle() { return BinaryPrimitives.ReadSingleLittleEndian(Take(4)); }

        public string ReadString()
        {
            int count = BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
            return count == 0 ? "" : Encoding.UTF8.GetString(Take(count));
        }

        public Vector3 ReadVector3()
        {
            float x = ReadSingle();
            float y = ReadSingle();
            return new Vector3(x, y, ReadSingle());
        }
    }
}
