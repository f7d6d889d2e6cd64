/*
 * Writes single bytes, byte arrays and big-endian integers to a wrapped stream, and passes
 * position, length and seek queries straight through to it. The one-argument constructor makes the
 * writer own the stream, so disposing the writer closes it; passing ownsStream false leaves the
 * stream open for the caller.
 */
using System;
using System.IO;

internal class BinaryStreamWriter : IDisposable
{
	private Stream stream;

	private bool ownsStream;

	public BinaryStreamWriter(Stream stream)
		: this(stream, true)
	{
	}

	public BinaryStreamWriter(Stream stream, bool ownsStream)
	{
		this.stream = stream;
		this.ownsStream = ownsStream;
	}

	public long Position()
	{
		return stream.Position;
	}

	public long Length()
	{
		return stream.Length;
	}

	public bool IsAtEnd()
	{
		// With length 10, this is true once the position reaches 10 or more.
		return Position() > Length() - 1;
	}

	public void SeekTo(long offset)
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

	public void WriteUInt16Copy(ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public void WriteByteDirect(byte value)
	{
		stream.WriteByte(value);
	}

	public void WriteBigEndian(int count, int value)
	{
		for (int num = count; num > 0; num--)
		{
			// For count 3 and value 0x123456, this writes 0x12, then 0x34, then 0x56, high byte
			// first.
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
