/*
 * Reads bytes and big-endian integers from a stream taken from a StreamSource. Seek positions are
 * relative to a base offset, and the constructor seeks to that offset. Position, Length and
 * IsAtEnd report raw stream values, not offset-relative ones.
 */
using System;
using System.IO;

internal class SubStreamReader : IDisposable
{
	private Stream stream;

	private StreamSource source;

	private long offset;

	public SubStreamReader(StreamSource source, long offset)
	{
		stream = source.__n4e07408562bedb8b60ce05c1();
		this.source = source;
		this.offset = offset;
		Seek(0L);
	}

	public Stream BaseStream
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
			return Position > Length - 1;
		}
	}

	public void Seek(long position)
	{
		// For example, with offset 100, Seek(4) places the stream at byte 104.
		stream.Seek(position + offset, SeekOrigin.Begin);
	}

	public byte ReadUInt8()
	{
		int num = stream.ReadByte();
		if (num == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)num;
	}

	public ushort ReadUInt16BigEndian()
	{
		byte[] array = new byte[2];
		int num = stream.Read(array, 0, 2);
		// A single Read returning fewer than two bytes throws rather than retrying.
		if (num == 0 || num < 2)
		{
			throw new EndOfStreamException();
		}
		// For example, bytes 0x12 and 0x34 give 0x1234.
		return (ushort)((array[0] << 8) + array[1]);
	}

	public ushort ReadUInt16BigEndianChecked()
	{
		byte[] array = new byte[2];
		int num = stream.Read(array, 0, 2);
		if (num == 0 || num < 2)
		{
			throw new EndOfStreamException();
		}
		return (ushort)((array[0] << 8) + array[1]);
	}

	public byte ReadByteOrThrow()
	{
		int num = stream.ReadByte();
		if (num == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)num;
	}

	/// <summary>
	/// Reads count bytes, most significant first. For example, count 3 over 01 02 03 gives
	/// 0x010203. A count of zero returns 0, and beyond four bytes the earliest ones are shifted
	/// out.
	/// </summary>
	public int ReadInt32BigEndian(int count)
	{
		int result = 0;
		int num = count;
		while (num-- > 0)
		{
			result <<= 8;
			result |= ReadUInt8();
		}
		return result;
	}

	/// <summary>
	/// Makes a single Read call and returns a shorter array instead of throwing when fewer bytes
	/// arrive.
	/// </summary>
	public byte[] ReadBytes(int count)
	{
		byte[] array = new byte[count];
		int num = BaseStream.Read(array, 0, count);
		if (num != count)
		{
			byte[] array2 = new byte[num];
			Array.Copy(array, array2, num);
			return array2;
		}
		return array;
	}

	void IDisposable.Dispose()
	{
		// The stream is closed only when this method of the source returns true; otherwise it is
		// left open.
		if (source.__nef2d127de37b942baad06145())
		{
			stream.Close();
		}
	}
}
