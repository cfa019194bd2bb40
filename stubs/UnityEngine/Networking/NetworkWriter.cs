// Stand-in for UnityEngine.Networking.NetworkWriter: a growing byte buffer in a little-endian binary
// format (strings as a ushort byte count and UTF-8), for Oblerio's src/ to build and run.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        byte[] buffer = new byte[64];
        int position;

        public int Position { get { return position; } }

        public void SeekZero()
        {
            position = 0;
        }

        // A copy of the bytes written so far: the pooled writer may be reused while the array is still queued.
        public byte[] AsArray()
        {
            return buffer.AsSpan(0, position).ToArray();
        }

        Span<byte> Take(int count)
        {
            if (position + count > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, position + count));
            }
            Span<byte> span = buffer.AsSpan(position, count);
            position += count;
            return span;
        }

        public void Write(byte value) { Take(1)[0] = value; }
        public void Write(bool value) { Take(1)[0] = (byte)(value ? 1 : 0); }
        public void Write(int value) { BinaryPrimitives.WriteInt32LittleEndian(Take(4), value); }
        public void Write(long value) { BinaryPrimitives.WriteInt64LittleEndian(Take(8), value); }
        public void Write(float value) { BinaryPrimitives.WriteSingleLittleEndian(Take(4), value); }

        public void Write(string value)
        {
            int count = value == null ? 0 : Encoding.UTF8.GetByteCount(value);
            if (count > ushort.MaxValue)
            {
                throw new IndexOutOfRangeException("NetworkWriter:WriteString - string is too long: " + count);
            }
            BinaryPrimitives.WriteUInt16LittleEndian(Take(2), (ushort)count);
            if (count > 0)
            {
                Encoding.UTF8.GetBytes(value, Take(count));
            }
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }
    }
}
