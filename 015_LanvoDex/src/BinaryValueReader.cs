/*
 * Reads values from a stream in most-significant-byte-first order on top of one BinaryReader that
 * owns the stream. ReadFloat and ReadInt24 build their results from single bytes, and the other
 * integer reads pass the BinaryReader value through BitMath.
 */
using System;
using System.IO;

internal class BinaryValueReader
{
	private readonly BinaryReader reader;

	public Stream BaseStream
	{
		get
		{
			return reader.BaseStream;
		}
	}

	public BinaryValueReader(Stream A_0)
	{
		reader = new BinaryReader(A_0);
	}

	public float ReadFloat()
	{
		// The four bytes are shifted into one int, high byte first, then turned back into bytes in
		// machine order and reinterpreted, so the float comes out the same on any host.
		return BitConverter.ToSingle(BitConverter.GetBytes(reader.ReadByte() << 24 | reader.ReadByte() << 16 | reader.ReadByte() << 8 | reader.ReadByte()), 0);
	}

	public uint ReadUnsignedInt()
	{
		return BitMath.ReverseBytes(reader.ReadUInt32());
	}

	public int ReadSignedInt()
	{
		return BitMath.ReverseBytesSigned(reader.ReadInt32());
	}

	public short ReadShort()
	{
		return BitMath.ReverseBytes(reader.ReadInt16());
	}

	public ushort ReadUnsignedShort()
	{
		return BitMath.ReverseBytes(reader.ReadUInt16());
	}

	public long ReadLong()
	{
		return BitMath.ReverseBytesSigned(reader.ReadInt64());
	}

	public int ReadInt24()
	{
		byte[] array = reader.ReadBytes(3);
		int num = 0;
		int num2 = 1;
		// Walks from the last byte to the first with a multiplier of 1, 256 and 65536, so bytes 01
		// 02 03 give 0x010203 = 66051; the result is never sign-extended and stays within
		// 0..16777215.
		for (int num3 = 2; num3 >= 0; num3--)
		{
			num += array[num3] * num2;
			num2 <<= 8;
		}
		return num;
	}

	public short ReadByte()
	{
		return reader.ReadByte();
	}

	public byte[] ReadBytes(int A_0)
	{
		return reader.ReadBytes(A_0);
	}

	public char[] ReadChars(int A_0)
	{
		char[] array = new char[A_0];
		for (int i = 0; i < array.Length; i++)
		{
			// Each byte becomes one char with no text decoding.
			array[i] = (char)reader.ReadByte();
		}
		return array;
	}
}
