/*
 * Writes big-endian values to a stream by reversing integer bytes with BitZalnenor.SwapBytes
 * before the little-endian BinaryWriter writes them, so the most significant byte lands first;
 * bytes and byte arrays are written as given.
 */
using System.IO;

internal class BigEndianWriter
{
	private readonly BinaryWriter writer;

	public BigEndianWriter(Stream A_0)
	{
		writer = new BinaryWriter(A_0);
	}

	public Stream BaseStream
	{
		get
		{
			return writer.BaseStream;
		}
	}

	public void WriteInt32(int A_0)
	{
		writer.Write(BitZalnenor.SwapBytes(A_0));
	}

	public void WriteUInt32(uint A_0)
	{
		writer.Write(BitZalnenor.SwapBytes(A_0));
	}

	/// <summary>
	/// The int is cast to short first, so only its low 16 bits are written; WriteUInt16 keeps the
	/// same 16 bits.
	/// </summary>
	public void WriteInt16(int A_0)
	{
		writer.Write(BitZalnenor.SwapBytes((short)A_0));
	}

	public void WriteUInt16(int A_0)
	{
		writer.Write(BitZalnenor.SwapBytes((ushort)A_0));
	}

	/// <summary>
	/// Writes bits 16–23, then 8–15, then 0–7, and drops anything above bit 23, so 0x010203 becomes
	/// the bytes 01 02 03.
	/// </summary>
	public void WriteUInt24(int A_0)
	{
		byte value = (byte)((uint)(16711680 & A_0) >> 16);
		byte value2 = (byte)((65280 & A_0) >> 8);
		byte value3 = (byte)(A_0 & 0xFF);
		writer.Write(value);
		writer.Write(value2);
		writer.Write(value3);
	}

	public void WriteInt64(long A_0)
	{
		writer.Write(BitZalnenor.SwapBytes(A_0));
	}

	public void WriteByte(byte A_0)
	{
		writer.Write(A_0);
	}

	public void WriteBytes(byte[] A_0, int A_1, int A_2)
	{
		writer.Write(A_0, A_1, A_2);
	}

	public void WriteBytes(byte[] A_0)
	{
		writer.Write(A_0, 0, A_0.Length);
	}

	public void Flush()
	{
		writer.Flush();
	}
}
