/*
 * Reads a window of a stream opened from a ContentSource2, starting at a fixed offset. Seek
 * positions are relative to that offset. Position and Length report raw values of the underlying
 * stream. The read helpers throw EndOfStreamException on short reads, except ReadBytes, which
 * returns a shorter array instead.
 */
using System;
using System.IO;

internal class SubStreamReader : IDisposable
{
	private Stream stream;

	private ContentSource2 source;

	/// <summary>
	/// Absolute start of the window inside the underlying stream. It is added on every Seek.
	/// </summary>
	private long offset;

	public SubStreamReader(ContentSource2 source, long offset)
	{
		stream = source.OpenStream();
		this.source = source;
		this.offset = offset;
		// Moves the underlying stream to the offset, so the first read starts at the window's
		// beginning.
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

	/// <summary>
	/// True once Position reaches Length. For example, with Length 10 and Position 10, the test is
	/// 10 &gt; 9.
	/// </summary>
	public bool IsAtEnd
	{
		get
		{
			return Position > Length - 1;
		}
	}

	/// <summary>
	/// Translates to an absolute position. For example, with offset 100, Seek(4) moves to byte 104.
	/// </summary>
	public void Seek(long position)
	{
		stream.Seek(position + offset, SeekOrigin.Begin);
	}

	public byte ReadByte()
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
		if (stream.Read(array, 0, 2) < 2)
		{
			throw new EndOfStreamException();
		}
		// The first byte is the high byte. For example, bytes 0x12 then 0x34 give 0x1234.
		return (ushort)((array[0] << 8) + array[1]);
	}

	public ushort ReadUInt16LittleEndian()
	{
		byte[] array = new byte[2];
		if (stream.Read(array, 0, 2) < 2)
		{
			throw new EndOfStreamException();
		}
		// Same combination as above: bytes 0x12, 0x34 give 0x1234.
		return (ushort)((array[0] << 8) + array[1]);
	}

	public byte ReadRequiredByte()
	{
		int num = stream.ReadByte();
		if (num == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)num;
	}

	/// <summary>
	/// Accumulates bytes high byte first. For example, with count 3 and bytes 01 02 03, the result
	/// is 0x010203. A count of 0 returns 0. With more than four bytes, the earliest bytes are
	/// shifted out of the int.
	/// </summary>
	public int ReadBytesAsInt(int count)
	{
		int num = 0;
		for (int num2 = count; num2 > 0; num2--)
		{
			num <<= 8;
			num |= ReadByte();
		}
		return num;
	}

	public byte[] ReadBytes(int count)
	{
		byte[] array = new byte[count];
		// A single Read call. If it returns fewer bytes than requested, a trimmed copy is returned
		// instead of throwing.
		int num = BaseStream.Read(array, 0, count);
		if (num != count)
		{
			byte[] array2 = new byte[num];
			Array.Copy(array, array2, num);
			return array2;
		}
		return array;
	}

	/// <summary>
	/// The stream is closed only when the source reports it should be. Otherwise it is left open
	/// for its owner.
	/// </summary>
	void IDisposable.Dispose()
	{
		if (source.ShouldClose())
		{
			stream.Close();
		}
	}
}
