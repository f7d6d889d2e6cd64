/*
 * Wraps a BinaryReaderSource and forwards typed reads to it. It records the underlying stream's
 * position at construction, so Seek offsets are measured from that point and not from the start of
 * the stream.
 */
using System.IO;

internal class StreamBinaryReader
{
	private readonly long startPosition;

	private readonly BinaryReaderSource source;

	public StreamBinaryReader(BinaryReaderSource source)
	{
		this.source = source;
		startPosition = source.qik().Position;
	}

	public Stream BaseStream
	{
		get
		{
			return source.qik();
		}
	}

	public byte[] ReadBytes(int count)
	{
		return source.qil(count);
	}

	public short ReadInt16()
	{
		return source.qir();
	}

	public ushort ReadUInt16()
	{
		return source.qio();
	}

	public short ReadShort()
	{
		short result = source.qir();
		return result;
	}

	/// <summary>
	/// elementSize selects which source read fills each slot, from 1 to 4. Any other size leaves
	/// every slot at zero, and a count of 0 returns an empty array. For example, ReadArray(2, 3)
	/// calls qio three times.
	/// </summary>
	public int[] ReadArray(short elementSize, int count)
	{
		int[] result = new int[count];
		for (int i = 0; i < count; i++)
		{
			switch (elementSize)
			{
			case 1:
				result[i] = source.qir();
				break;
			case 2:
				result[i] = source.qio();
				break;
			case 3:
				result[i] = source.qiq();
				break;
			case 4:
				result[i] = (int)source.qim();
				break;
			}
		}
		return result;
	}

	public SectionReader OpenSection()
	{
		return SectionReader.sdo(this);
	}

	public void Seek(int offset)
	{
		// If the reader was created at position 100, Seek(20) moves the stream to 120.
		source.qik().Position = startPosition + offset;
	}
}
