/*
 * Reads single bytes, big-endian unsigned integers and byte runs from the stream that the source's
 * ᜀ() returns, treating every Seek offset as relative to a fixed base offset. The constructor
 * seeks to offset 0, so the first read starts at baseOffset. The single-byte and 16-bit readers
 * throw EndOfStreamException on short input, and ReadBytes returns a shorter array instead.
 * Dispose closes the stream only when the source's ᜃ() returns true.
 */
using System;
using System.IO;
internal class BinaryStreamReader : IDisposable
{
	private Stream stream;

	private StreamSource source;

	private long baseOffset;

	public BinaryStreamReader(StreamSource source, long baseOffset)
	{
		this.stream = source.ᜀ();
		this.source = source;
		this.baseOffset = baseOffset;
		this.Seek(0L);
	}

	public Stream UnderlyingStream
	{
		get
		{
			return this.stream;
		}
	}

	public long Position
	{
		get
		{
			return this.stream.Position;
		}
	}

	public long Length
	{
		get
		{
			return this.stream.Length;
		}
	}

	public bool IsAtEnd
	{
		get
		{
			// Position is absolute and does not have baseOffset subtracted. With Length 10,
			// positions 10 and above count as the end.
			return this.Position > this.Length - 1L;
		}
	}

	public void Seek(long offset)
	{

		this.stream.Seek(offset + this.baseOffset, SeekOrigin.Begin);
	}

	public byte ReadByte()
	{

		int num = this.stream.ReadByte();
		if (num == -1)
		{

			throw new EndOfStreamException();
		}
		return (byte)num;
	}

	public ushort ReadUInt16Primary()
	{
		byte[] array = new byte[2];
		int num = this.stream.Read(array, 0, 2);
		if (num < 2)
		{
			throw new EndOfStreamException();
		}
		// The first byte is the high byte, so bytes 0x12 0x34 give 0x1234.
		return (ushort)((array[0] << 8) + array[1]);
	}

	public ushort ReadUInt16Secondary()
	{
		byte[] array = new byte[2];
		int num = this.stream.Read(array, 0, 2);
		if (num < 2)
		{
			throw new EndOfStreamException();
		}
		return (ushort)((array[0] << 8) + array[1]);
	}

	public byte ReadByteStrict()
	{
		int num = this.stream.ReadByte();
		if (num == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)num;
	}

	public int ReadBytesAsInt(int count)
	{
		int num = 0;
		int num2 = count;
		// A count of zero or less returns 0 without reading.
		while (num2-- > 0)
		{
			num <<= 8;
			// Each byte shifts the result left by one byte, so 0x01 0x02 0x03 with count 3 gives
			// 0x010203. Past four bytes, the earliest bytes are shifted out of the int.
			num |= (int)this.ReadByte();
		}
		return num;
	}

	public byte[] ReadBytes(int count)
	{
		byte[] array = new byte[count];
		int num = this.UnderlyingStream.Read(array, 0, count);
		// A short read is not an error here; the caller gets only the bytes actually read.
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
		if (this.source.ᜃ())
		{
			this.stream.Close();
		}
	}
}
