/*
 * Writes primitive values to a wrapped Stream in big-endian order, most significant byte first,
 * and returns how many bytes each call wrote so callers can total sizes. Integers are split by
 * shifting. Floats and doubles become fixed-point words, and dates become a 64-bit count of
 * seconds. Position, length and seek calls go straight to the stream, so every write lands at its
 * current position. Disposing closes the stream only when the writer owns it.
 */
using System;
using System.IO;
using System.Text;

internal class BinaryStreamWriter : IDisposable
{
	private Stream stream;

	private bool ownsStream;

	/// <summary>
	/// Defaults to owning the stream, so disposing this writer also closes it.
	/// </summary>
	public BinaryStreamWriter(Stream stream)
		: this(stream, ownsStream: true)
	{
	}

	public BinaryStreamWriter(Stream stream, bool ownsStream)
	{
		this.stream = stream;
		this.ownsStream = ownsStream;
	}

	public long GetPosition()
	{
		return stream.Position;
	}

	public void SetPosition(long value)
	{
		stream.Position = value;
	}

	public long GetLength()
	{
		return stream.Length;
	}

	public bool IsAtEnd()
	{
		// True once the position reaches or passes the length; an empty stream of length 0 always
		// counts as at its end.
		return GetPosition() > GetLength() - 1;
	}

	public void Seek(long offset)
	{
		stream.Seek(offset, SeekOrigin.Begin);
	}

	public void Write(byte value)
	{
		stream.WriteByte(value);
	}

	public void Write2(byte value)
	{
		Write(value);
	}

	public void Write(byte[] buffer)
	{
		stream.Write(buffer, 0, buffer.Length);
	}

	/// <summary>
	/// Writes only the first count bytes of buffer.
	/// </summary>
	public void Write(byte[] buffer, int count)
	{
		stream.Write(buffer, 0, count);
	}

	/// <summary>
	/// Uses ASCII, one byte per character, and returns the encoded byte count.
	/// </summary>
	public int Write(string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	public int Write(string text, string encodingName)
	{
		byte[] bytes = Encoding.GetEncoding(encodingName).GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	public int Write2(short value)
	{
		// Example: 0x1234 writes 0x12, then 0x34.
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 2;
	}

	public int Write2(ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 2;
	}

	public int Write(int value)
	{
		// Example: 0x01020304 writes 01 02 03 04, because each cast keeps only the low 8 bits of
		// the shifted value.
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 4;
	}

	public int Write(uint value)
	{
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 4;
	}

	public int Write(long value)
	{
		stream.WriteByte((byte)(value >> 56));
		stream.WriteByte((byte)(value >> 48));
		stream.WriteByte((byte)(value >> 40));
		stream.WriteByte((byte)(value >> 32));
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 8;
	}

	public int Write(float value)
	{
		// Writes a 16.16 fixed-point value: the integer part, then the fraction scaled by 65536.
		// Example: 2.25 writes 0x0002, then 0x4000.
		Write2((short)value);
		Write2((short)((value - (short)value) * 65536f));
		return 4;
	}

	public int Write(double value)
	{
		// Writes a 2.14 fixed-point word, rounded. Example: 0.5 × 16384 = 8192 writes 0x2000.
		Write2((short)Math.Round(value * 16384.0));
		return 2;
	}

	internal int Write(DateTime value)
	{
		DateTime epoch = new DateTime(1904, 1, 1);
		// Counts seconds since 1 January 1904; the cast to long drops any fractional second.
		double seconds = (value - epoch).TotalSeconds;
		Write((long)seconds);
		return 8;
	}

	internal int Write(short value)
	{
		return Write2(value);
	}

	internal int Write(ushort value)
	{
		return Write2(value);
	}

	void IDisposable.Dispose()
	{
		// A writer built with ownsStream false leaves the stream open for its caller.
		if (ownsStream)
		{
			stream.Close();
		}
	}
}
