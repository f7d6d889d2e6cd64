/*
 * Wraps a reader and records the stream position at construction, so SeekRelative moves relative
 * to that start; e.g. start 100 and offset 12 gives position 112.
 */
using System.IO;

internal class OffsetBinaryReader
{
	private readonly long startPosition;

	private readonly spr៏ reader;

	public Stream BaseStream => reader.ᜃ();

	public OffsetBinaryReader(spr៏ source)
	{
		reader = source;
		startPosition = source.ᜃ().Position;
	}

	public byte[] ReadBytes(int count)
	{
		return reader.ᜁ(count);
	}

	public short ReadInt16()
	{
		return reader.ᜄ();
	}

	public ushort ReadUInt16()
	{
		return reader.ᜉ();
	}

	public short ReadShort()
	{
		short result = reader.ᜄ();
		return result;
	}

	public int[] ReadIntArray(short format, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			// The format code picks the reader call for each element; any other format leaves the
			// element zero, and a negative count makes the allocation throw.
			switch (format)
			{
			case 1:
				array[i] = reader.ᜄ();
				break;
			case 2:
				array[i] = reader.ᜉ();
				break;
			case 3:
				array[i] = reader.ᜈ();
				break;
			case 4:
				array[i] = (int)reader.ᜇ();
				break;
			}
		}
		return array;
	}

	public ReaderState CreateState()
	{
		return ReaderState.ᜀ(this);
	}

	public void SeekRelative(int offset)
	{
		reader.ᜃ().Position = startPosition + offset;
	}
}
