/*
 * Wraps the stream of a ByteReader so that seek positions are shifted by a fixed offset, and reads
 * big-endian unsigned 16-bit values and variable-width integers. Position, Length and IsAtEnd use
 * absolute stream values, not offset-relative ones. Disposing closes the stream only when the
 * ByteReader owns it.
 */
using System;
using System.IO;

/// <summary>
/// Reads big-endian values from a stream, with positions relative to an offset.
/// </summary>
internal class OffsetStreamReader : IDisposable
{
	private Stream stream;
	private ByteReader reader;
	private long offset;

	public OffsetStreamReader(ByteReader reader, long offset)
	{
		this.stream = reader.Stream;
		this.reader = reader;
		this.offset = offset;
		// Starts reading at the offset itself, which is relative position 0.
		Seek(0L);
	}

	public Stream Stream
	{
		get
		{
			return stream;
		}
	}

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
			// True once Position is greater than or equal to Length.
			return Position > Length - 1L;
		}
	}

	public void Seek(long position)
	{
		stream.Seek(position + offset, SeekOrigin.Begin);
	}

	public byte ReadByte()
	{
		int value = stream.ReadByte();
		if (value == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)value;
	}

	public ushort ReadUInt16()
	{
		byte[] buffer = new byte[2];
		int read = stream.Read(buffer, 0, 2);
		if (read < 2)
		{
			throw new EndOfStreamException();
		}
		// The first byte is high-order: bytes 0x12, 0x34 give 0x1234.
		return (ushort)((buffer[0] << 8) + buffer[1]);
	}

	public ushort ReadUInt16Buffered()
	{
		byte[] buffer = new byte[2];
		int read = stream.Read(buffer, 0, 2);
		if (read < 2)
		{
			throw new EndOfStreamException();
		}
		return (ushort)((buffer[0] << 8) + buffer[1]);
	}

	public byte ReadRequiredByte()
	{
		int value = stream.ReadByte();
		if (value == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)value;
	}

	/// <summary>
	/// Folds count bytes big-endian: 01 02 03 with count 3 give 0x010203. A count of zero returns
	/// 0, and beyond four bytes the high bytes shift out.
	/// </summary>
	public int ReadInt32(int count)
	{
		int value = 0;
		while (count-- > 0)
		{
			value <<= 8;
			value |= ReadByte();
		}
		return value;
	}

	public byte[] ReadBytes(int count)
	{
		byte[] buffer = new byte[count];
		// A short read returns a smaller array instead of throwing, so callers must check its
		// length.
		int read = Stream.Read(buffer, 0, count);
		if (read != count)
		{
			byte[] result = new byte[read];
			Array.Copy(buffer, result, read);
			return result;
		}
		return buffer;
	}

	void IDisposable.Dispose()
	{
		if (reader.OwnsStream)
		{
			stream.Close();
		}
	}
}
