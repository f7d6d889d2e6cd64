/*
 * Writes bytes to a wrapped stream, sending multi-byte values most significant byte first, and
 * passes the stream's position and length through for seeking. The one-argument constructor makes
 * the writer own the stream, so disposing it closes the stream; the two-argument form lets the
 * caller keep it open.
 */
using System;
using System.IO;

internal class BigEndianWriter4 : IDisposable
{
	private Stream stream;

	private bool ownsStream;

	public long Position
	{
		get
		{
			return stream.Position;
		}
	}

	public long Length
	{
		get
		{
			return stream.Length;
		}
	}

	public bool IsAtEnd
	{
		get
		{
			// True once Position reaches Length, e.g. position 10 in a 10-byte stream; an empty
			// stream at position 0 also counts as at end.
			return Position > Length - 1;
		}
	}

	public BigEndianWriter4(Stream stream)
		: this(stream, true)
	{
	}

	public BigEndianWriter4(Stream stream, bool ownsStream)
	{
		this.stream = stream;
		this.ownsStream = ownsStream;
	}

	public void Seek(long offset)
	{
		stream.Seek(offset, SeekOrigin.Begin);
	}

	public void WriteByte(byte value)
	{
		stream.WriteByte(value);
	}

	public void WriteUInt16(ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	/// <summary>
	/// Same byte order as WriteUInt16: high byte first.
	/// </summary>
	public void WriteUInt16Raw(ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public void WriteByteRaw(byte value)
	{
		stream.WriteByte(value);
	}

	public void WriteBits(int count, int value)
	{
		// Writes the low count bytes of value, high byte first; count 3 with 0x123456 writes 12 34
		// 56, and a count of zero or less writes nothing.
		for (int num = count; num > 0; num--)
		{
			stream.WriteByte((byte)(value >> 8 * (num - 1)));
		}
	}

	public void WriteBytes(byte[] data)
	{
		stream.Write(data, 0, data.Length);
	}

	void IDisposable.Dispose()
	{
		if (ownsStream)
		{
			stream.Close();
		}
	}
}
