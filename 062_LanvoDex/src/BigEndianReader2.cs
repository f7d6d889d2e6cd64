/*
 * Reads big-endian values from a stream: a BinaryReader reads each integer in its own
 * little-endian order, and BitZalnenor.SwapBytes then reverses the bytes, while single bytes and
 * byte arrays pass through unchanged.
 */
using System.IO;

internal partial class BigEndianReader2
{
	private BinaryReader reader;

	public BigEndianReader2(Stream A_0)
	{
		reader = new BinaryReader(A_0);
	}

	public Stream BaseStream
	{
		get
		{
			return reader.BaseStream;
		}
	}

	public int ReadInt32()
	{
		return BitZalnenor.SwapBytes(reader.ReadInt32());
	}

	public uint ReadUInt32()
	{
		return BitZalnenor.SwapBytes(reader.ReadUInt32());
	}

	public short ReadInt16()
	{
		return BitZalnenor.SwapBytes(reader.ReadInt16());
	}

	public ushort ReadUInt16()
	{
		return BitZalnenor.SwapBytes(reader.ReadUInt16());
	}

	public long ReadInt64()
	{
		return BitZalnenor.SwapBytes(reader.ReadInt64());
	}

	/// <summary>
	/// Builds the value with the first byte as most significant: the loop starts at the last byte
	/// with weight 1 and multiplies the weight by 256 each step, so bytes 01 02 03 give 3 + 2·256 +
	/// 1·65536 = 66051.
	/// </summary>
	public int ReadUInt24()
	{
		byte[] array = reader.ReadBytes(3);
		int num = 0;
		int num2 = 1;
		int num3 = 2;
		while (num3 >= 0)
		{
			num += array[num3] * num2;
			num2 <<= 8;
			num3--;
		}
		return num;
	}

	/// <summary>
	/// The byte is widened to short, so results are always in the range 0–255.
	/// </summary>
	public short ReadByteValue()
	{
		return reader.ReadByte();
	}

	public byte[] ReadByteArray(int A_0)
	{
		return reader.ReadBytes(A_0);
	}

	/// <summary>
	/// Each byte becomes one char by direct widening, so byte values 0–255 map to U+0000–U+00FF
	/// with no text encoding applied.
	/// </summary>
	public char[] ReadCharArray(int A_0)
	{
		char[] array = new char[A_0];
		int num = 0;
		while (num < array.Length)
		{
			array[num] = (char)reader.ReadByte();
			num++;
		}
		return array;
	}
}
