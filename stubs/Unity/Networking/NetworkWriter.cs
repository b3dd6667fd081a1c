// Stand-in for Unity's networking serialisers (UnityEngine.Networking.NetworkWriter/NetworkReader over a byte buffer): plain replacement written for MystMod's host; not the real code.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    // Little-endian fixed-size values; strings are a ushort byte count then UTF-8; ids and objects are packed netIds.
    public class NetworkWriter
    {
        byte[] buffer = new byte[64];
        int length;

        public byte[] ToArray() => buffer.AsSpan(0, length).ToArray();

        Span<byte> Take(int n)
        {
            if (length + n > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + n));
            Span<byte> s = buffer.AsSpan(length, n);
            length += n;
            return s;
        }

        public void Write(byte value) => Take(1)[0] = value;
        public void Write(bool value) => Write((byte)(value ? 1 : 0));
        public void Write(ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(Take(2), value);
        public void Write(int value) => BinaryPrimitives.WriteInt32LittleEndian(Take(4), value);
        public void Write(float value) => BinaryPrimitives.WriteSingleLittleEndian(Take(4), value);
        public void Write(double value) => BinaryPrimitives.WriteDoubleLittleEndian(Take(8), value);

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            if (bytes.Length > ushort.MaxValue) throw new IndexOutOfRangeException("NetworkWriter.Write(string): string too long");
            Write((ushort)bytes.Length);
            bytes.CopyTo(Take(bytes.Length));
        }

        public void WritePackedUInt32(uint value) => WritePackedUInt64(value);

        /// <summary>
        /// Packs 7 bits per byte, low bits first, with the high bit marking that more follow (300
        /// gives AC 02). Unity's packed form uses one byte up to 240 and length-prefixed longer
        /// forms, so these bytes do not match its wire format.
        /// </summary>
        public void WritePackedUInt64(ulong value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                Write(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }

        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);
        public void Write(NetworkIdentity value) => Write(value ? value.netId : default);
        public void Write(GameObject value) => Write(value ? value.GetComponent<NetworkIdentity>() : null);
    }

    public class NetworkReader
    {
        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer ?? Array.Empty<byte>(); }

        ReadOnlySpan<byte> Take(int n)
        {
            if (position + n > buffer.Length) throw new EndOfStreamException("NetworkReader: read of " + n + " bytes at " + position + " past end " + buffer.Length);
            ReadOnlySpan<byte> s = buffer.AsSpan(position, n);
            position += n;
            return s;
        }

        public byte ReadByte() => Take(1)[0];
        public bool ReadBoolean() => ReadByte() != 0;
        public ushort ReadUInt16() => BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        public int ReadInt32() => BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        public float ReadSingle() => BinaryPrimitives.ReadSingleLittleEndian(Take(4));
        public double ReadDouble() => BinaryPrimitives.ReadDoubleLittleEndian(Take(8));
        public string ReadString() => Encoding.UTF8.GetString(Take(ReadUInt16()));

        public ulong ReadPackedUInt64()
        {
            ulong value = 0;
            for (int shift = 0; ; shift += 7)
            {
                if (shift > 63) throw new InvalidDataException("NetworkReader: packed integer too long");
                byte b = ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }

        public uint ReadPackedUInt32()
        {
            ulong v = ReadPackedUInt64();
            if (v > uint.MaxValue) throw new InvalidDataException("NetworkReader: packed value " + v + " exceeds UInt32");
            return (uint)v;
        }

        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());
        public GameObject ReadGameObject() => NetworkIdentity.Find(ReadNetworkId());
    }
}
