/*
 * Wraps a BinaryWriter over a caller's stream. The 16-, 32- and 64-bit values pass through
 * FlagHelper.abrm or abrn before being written, while WriteUInt24 writes its three bytes itself,
 * most significant first, matching BigEndianReader.ReadUInt24.
 */
using System.IO;

/// <summary>
/// Writes multi-byte values in big-endian byte order.
/// </summary>
internal class BigEndianWriter
{
    private readonly BinaryWriter writer;

	public Stream BaseStream
	{
		get
		{
            return this.writer.BaseStream;
		}
	}

    public BigEndianWriter(Stream stream)
	{
        this.writer = new BinaryWriter(stream);
	}

    public void WriteInt32(int value)
	{
        this.writer.Write(FlagHelper.abrm(value));
	}

    public void WriteUInt32(uint value)
	{
        this.writer.Write(FlagHelper.abrn(value));
	}

    public void WriteInt16(int value)
	{
        this.writer.Write(FlagHelper.abrn((short)value));
	}

    /// <summary>
    /// The cast truncates the int to 16 bits, so 70000 written here stores 4464.
    /// </summary>
    public void WriteUInt16(int value)
	{
        this.writer.Write(FlagHelper.abrn((ushort)value));
	}

    public void WriteUInt24(int value)
	{
		// Bits above 24 are masked away; 66051 writes the bytes 1, 2 and 3 in that order.
		byte value1 = (byte)((value & 16711680) >> 16);
		byte value2 = (byte)((value & 65280) >> 8);
		byte value3 = (byte)(value & 255);
        this.writer.Write(value1);
        this.writer.Write(value2);
        this.writer.Write(value3);
	}
    
    public void WriteInt64(long value)
	{
        this.writer.Write(FlagHelper.abrm(value));
	}

    public void WriteByte(byte value)
	{
        this.writer.Write(value);
	}

    public void WriteBytes(byte[] buffer, int offset, int count)
	{
        this.writer.Write(buffer, offset, count);
	}

    public void WriteBytes(byte[] buffer)
	{
        this.writer.Write(buffer, 0, buffer.Length);
	}

    public void Flush()
	{
        this.writer.Flush();
	}

    /// <summary>
    /// BinaryWriter.Close also closes the underlying stream, so BaseStream cannot be used
    /// afterwards.
    /// </summary>
    public void Close()
	{
        if (this.writer != null)
        {
            this.writer.Close();
        }
    }
}
