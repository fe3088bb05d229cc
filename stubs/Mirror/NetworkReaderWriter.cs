// Stand-in for Mirror: NetworkWriter/NetworkReader and the Read/Write extension methods the SyncVar code uses.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    /// <summary>Writes values into a growing byte buffer.</summary>
    public class NetworkWriter
    {
        byte[] buffer = new byte[64];

        public int Position;

        void Ensure(int extra)
        {
            if (Position + extra > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + extra));
            }
        }

        public void WriteByte(byte value)
        {
            Ensure(1);
            buffer[Position++] = value;
        }

        public void WriteBytes(byte[] data, int offset, int count)
        {
            Ensure(count);
            Array.Copy(data, offset, buffer, Position, count);
            Position += count;
        }

        internal Span<byte> Take(int count)
        {
            Ensure(count);
            Span<byte> span = buffer.AsSpan(Position, count);
            Position += count;
            return span;
        }

        public byte[] ToArray()
        {
            byte[] data = new byte[Position];
            Array.Copy(buffer, data, Position);
            return data;
        }
    }

    /// <summary>Reads values back from bytes, in the order they were written.</summary>
    public class NetworkReader
    {
        readonly ArraySegment<byte> data;

        public int Position;

        public NetworkReader(byte[] bytes) : this(new ArraySegment<byte>(bytes))
        {
        }

        public NetworkReader(ArraySegment<byte> segment)
        {
            data = segment;
        }

        public int Remaining => data.Count - Position;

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

    public static class NetworkWriterExtensions
    {
        public static void WriteBool(this NetworkWriter writer, bool value) => writer.WriteByte((byte)(value ? 1 : 0));

        public static void WriteFloat(this NetworkWriter writer, float value) => BinaryPrimitives.WriteSingleLittleEndian(writer.Take(4), value);

        public static void WriteDouble(this NetworkWriter writer, double value) => BinaryPrimitives.WriteDoubleLittleEndian(writer.Take(8), value);

        public static void WriteVector3(this NetworkWriter writer, Vector3 value)
        {
            writer.WriteFloat(value.x);
            writer.WriteFloat(value.y);
            writer.WriteFloat(value.z);
        }

        /// <summary>7 bits a byte, low bits first; the high bit says another byte follows.</summary>
        public static void WriteVarULong(this NetworkWriter writer, ulong value)
        {
            while (value >= 0x80)
            {
                writer.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            writer.WriteByte((byte)value);
        }

        /// <summary>Zigzag then var-length, so small negative numbers stay short.</summary>
        public static void WriteVarInt(this NetworkWriter writer, int value) => writer.WriteVarULong((uint)((value << 1) ^ (value >> 31)));

        /// <summary>Null as 0, else the UTF-8 byte count + 1 then the bytes.</summary>
        public static void WriteString(this NetworkWriter writer, string value)
        {
            if (value == null)
            {
                writer.WriteVarULong(0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            writer.WriteVarULong((ulong)bytes.Length + 1);
            writer.WriteBytes(bytes, 0, bytes.Length);
        }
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
