// Stand-in for Nettention.Proud.Message: a growable byte buffer with a read position; little-endian primitives.
using System;
using System.Buffers.Binary;
using System.IO;

namespace Nettention.Proud
{
	public class Message
	{
		private byte[] m_data;
		private int m_length;

		public int ReadOffset { get; set; }
		public int Length { get { return m_length; } }

		public Message()
		{
			m_data = new byte[64];
		}

		public Message(byte[] data)
		{
			m_data = data;
			m_length = data.Length;
		}

		public byte[] ToArray()
		{
			byte[] ret = new byte[m_length];
			Array.Copy(m_data, ret, m_length);
			return ret;
		}

		private Span<byte> Grow(int count)
		{
			if (m_length + count > m_data.Length)
				Array.Resize(ref m_data, Math.Max(m_data.Length * 2, m_length + count));
			Span<byte> span = new Span<byte>(m_data, m_length, count);
			m_length += count;
			return span;
		}

		private ReadOnlySpan<byte> Take(int count)
		{
			if (count < 0 || ReadOffset + count > m_length)
				throw new EndOfStreamException("Message has no more data");
			ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(m_data, ReadOffset, count);
			ReadOffset += count;
			return span;
		}

		public void Write(byte[] data) { data.CopyTo(Grow(data.Length)); }
		public void Write(bool v) { Grow(1)[0] = (byte)(v ? 1 : 0); }
		public void Write(byte v) { Grow(1)[0] = v; }
		public void Write(sbyte v) { Grow(1)[0] = (byte)v; }
		public void Write(short v) { BinaryPrimitives.WriteInt16LittleEndian(Grow(2), v); }
		public void Write(ushort v) { BinaryPrimitives.WriteUInt16LittleEndian(Grow(2), v); }
		public void Write(int v) { BinaryPrimitives.WriteInt32LittleEndian(Grow(4), v); }
		public void Write(uint v) { BinaryPrimitives.WriteUInt32LittleEndian(Grow(4), v); }
		public void Write(long v) { BinaryPrimitives.WriteInt64LittleEndian(Grow(8), v); }
		public void Write(ulong v) { BinaryPrimitives.WriteUInt64LittleEndian(Grow(8), v); }
		public void Write(float v) { BinaryPrimitives.WriteSingleLittleEndian(Grow(4), v); }
		public void Write(double v) { BinaryPrimitives.WriteDoubleLittleEndian(Grow(8), v); }

		public byte[] ReadBytes(int count) { return Take(count).ToArray(); }
		public bool ReadBool() { return Take(1)[0] != 0; }
		public byte ReadByte() { return Take(1)[0]; }
		public sbyte ReadSByte() { return (sbyte)Take(1)[0]; }
		public short ReadInt16() { return BinaryPrimitives.ReadInt16LittleEndian(Take(2)); }
		public ushort ReadUInt16() { return BinaryPrimitives.ReadUInt16LittleEndian(Take(2)); }
		public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
		public uint ReadUInt32() { return BinaryPrimitives.ReadUInt32LittleEndian(Take(4)); }
		public long ReadInt64() { return BinaryPrimitives.ReadInt64LittleEndian(Take(8)); }
		public ulong ReadUInt64() { return BinaryPrimitives.ReadUInt64LittleEndian(Take(8)); }
		public float ReadSingle() { return BinaryPrimitives.ReadSingleLittleEndian(Take(4)); }
		public double ReadDouble() { return BinaryPrimitives.ReadDoubleLittleEndian(Take(8)); }
	}
}
