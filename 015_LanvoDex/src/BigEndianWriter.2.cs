/// <summary>
/// Writes integers, fixed-point numbers, text and a date to a wrapped stream in big-endian order,
/// most significant byte first. Each typed writer returns how many bytes it wrote, so callers can
/// add up offsets. Position, Length and SeekTo act directly on the stream, so every write lands
/// wherever the stream currently sits. Dispose closes the stream only when ownsStream is true,
/// which the one-argument constructor sets.
/// </summary>
internal class BigEndianWriter : System.IDisposable
{
	private System.IO.Stream stream;

	private bool ownsStream;

	public BigEndianWriter(System.IO.Stream stream)
		: this(stream, true)
	{
	}

	public BigEndianWriter(System.IO.Stream stream, bool ownsStream)
	{
		this.stream = stream;
		this.ownsStream = ownsStream;
	}

	public long Position
	{
		get
		{
			return stream.Position;
		}
		set
		{
			stream.Position = value;
		}
	}

	public long Length
	{
		get
		{
			return stream.Length;
		}
	}

	public bool AtEnd
	{
		get
		{
			// Position is past the last byte once it reaches Length; for an empty stream Length -
			// 1 is -1, so position 0 already counts as the end.
			return Position > Length - 1;
		}
	}

	public void SeekTo(long offset)
	{
		stream.Seek(offset, System.IO.SeekOrigin.Begin);
	}

	public void WriteRawByte(byte value)
	{
		stream.WriteByte(value);
	}

	public void WriteByte(byte value)
	{
		WriteRawByte(value);
	}

	public void WriteBytes(byte[] buffer)
	{
		stream.Write(buffer, 0, buffer.Length);
	}

	public void WriteBytes(byte[] buffer, int count)
	{
		stream.Write(buffer, 0, count);
	}

	public int WriteAscii(string text)
	{
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	public int WriteEncoded(string text, string encodingName)
	{
		byte[] bytes = System.Text.Encoding.GetEncoding(encodingName).GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
		return bytes.Length;
	}

	public int WriteInt16(short value)
	{
		// Each shift followed by a byte cast keeps the low eight bits of the shifted value, so
		// 0x1234 writes 0x12 then 0x34.
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 2;
	}

	public int WriteUInt16(ushort value)
	{
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 2;
	}

	public int WriteInt32(int value)
	{
		// The same pattern over four bytes: 0x01020304 writes 01, 02, 03, 04.
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 4;
	}

	public int WriteUInt32(uint value)
	{
		stream.WriteByte((byte)(value >> 24));
		stream.WriteByte((byte)(value >> 16));
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
		return 4;
	}

	public int WriteInt64(long value)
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

	public int WriteFixedPoint32(float value)
	{
		// The cast truncates toward zero, so -1.5 writes 0xFFFF for -1, then a fraction of -0.5 *
		// 65536 = -32768, which is 0x8000.
		WriteInt16((short)value);
		// The fractional part is scaled by 65536, so 1.5 writes 0x0001 then 0x8000. Four bytes are
		// written and reported.
		WriteInt16((short)((value - (short)value) * 65536f));
		return 4;
	}

	public int WriteFixedPoint16(double value)
	{
		// The value is scaled by 16384 and rounded, so 0.5 becomes 0x2000. Two bytes are written
		// and reported.
		WriteInt16((short)System.Math.Round(value * 16384.0));
		return 2;
	}

	internal int WriteMacDate(System.DateTime date)
	{
		// The whole seconds from midnight on 1 January 1904 are written as a signed 64-bit count,
		// so earlier dates give negative values.
		System.DateTime epoch = new System.DateTime(1904, 1, 1);
		double seconds = (date - epoch).TotalSeconds;
		WriteInt64((long)seconds);
		return 8;
	}

	internal int WriteShort(short value)
	{
		return WriteInt16(value);
	}

	internal int WriteUShort(ushort value)
	{
		return WriteUInt16(value);
	}

	void System.IDisposable.Dispose()
	{
		// A writer that doesn't own the stream leaves it open for the caller to keep using.
		if (ownsStream)
		{
			stream.Close();
		}
	}
}
