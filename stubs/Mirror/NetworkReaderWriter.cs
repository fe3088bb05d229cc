// Stand-in for Mirror: NetworkReader and the Read extension methods the SyncVar code uses.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    /// <summary>Reads values back from bytes, in the order they were written.</summary>
    public class NetworkReader
    {
        readonly ArraySegment<byte> data;

        public int Position;

        public NetworkReader(ArraySegment<byte> segment)
        {
            data = segment;
        }

        public byte ReadByte() => Take(1)[0];

        internal ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || Position + count > data.Count)
            {
                throw new EndOfStreamException("ReadBytes can't read " + count + " bytes because it would read past the end of the stream. " + this);
            }
            ReadOnlySpan<byte> span = data.AsSpan(Position, count);
            Position += count;
            return span;
        }

        public override string ToString() => "[" + data.Count + " bytes @ " + Position + "]";
    }

    public static class NetworkReaderExtensions
    {
        public static bool ReadBool(this NetworkReader reader) => reader.ReadByte() != 0;

        public static float ReadFloat(this NetworkReader reader) => BinaryPrimitives.ReadSingleLittleEndian(reader.Take(4));

        public static double ReadDouble(this NetworkReader reader) => BinaryPrimitives.ReadDoubleLittleEndian(reader.Take(8));

        public static Vector3 ReadVector3(this NetworkReader reader)
        {
            float x = reader.ReadFloat();
            float y = reader.ReadFloat();
            float z = reader.ReadFloat();
            return new Vector3(x, y, z);
        }

        public static ulong ReadVarULong(this NetworkReader reader)
        {
            ulong value = 0;
            // This reads 7 bits per byte, low bits first, and a set top bit means another byte
            // follows. Mirror's own VarUInt format takes the length from the value of the first
            // byte, so bytes written by Mirror do not decode to the same numbers here.
            for (int shift = 0; shift < 70; shift += 7)
            {
                byte b = reader.ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            throw new InvalidDataException("ReadVarULong: more than 10 bytes");
        }

        public static int ReadVarInt(this NetworkReader reader)
        {
            uint zigzag = (uint)reader.ReadVarULong();
            return (int)(zigzag >> 1) ^ -(int)(zigzag & 1);
        }

        public static string ReadString(this NetworkReader reader)
        {
            ulong size = reader.ReadVarULong();
            if (size == 0)
            {
                return null;
            }
            int count = checked((int)(size - 1));
            return Encoding.UTF8.GetString(reader.Take(count));
        }
    }
}
