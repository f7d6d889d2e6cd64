/*
 * Reads big-endian values through a wrapped reader. It records the stream position at
 * construction, and Seek offsets are measured from that position. ReadInt16 and ReadInt16Value
 * each read a single unsigned byte.
 */
using System.IO;

internal class PdfDataReader
{
	private readonly long startPosition;

	private readonly BigEndianReader3 reader;

	public Stream BaseStream => reader.BaseStream;

	public PdfDataReader(BigEndianReader3 reader)
	{
		this.reader = reader;
		startPosition = reader.BaseStream.Position;
	}

	public byte[] ReadBytes(int count)
	{
		return reader.ReadBytes(count);
	}

	public short ReadInt16()
	{
		return reader.ReadUInt8();
	}

	public ushort ReadUInt16()
	{
		return reader.ReadBigEndianUInt16();
	}

	public short ReadInt16Value()
	{
		short result = reader.ReadUInt8();
		return result;
	}

	/// <summary>
	/// Size sets the width of each element. A size outside 1 to 4 reads nothing and leaves zeros in
	/// the array. For example, size 3 and count 2 read 6 bytes.
	/// </summary>
	public int[] ReadInt32Array(short size, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			short num = size;
			if (num <= 2)
			{
				if (num == 1)
				{
					array[i] = reader.ReadUInt8();
				}
				else if (num == 2)
				{
					array[i] = reader.ReadBigEndianUInt16();
				}
			}
			else if (num == 3)
			{
				array[i] = reader.ReadBigEndianInt24();
			}
			else if (num == 4)
			{
				// In an unchecked context, an unsigned value above int.MaxValue wraps to a
				// negative int.
				array[i] = (int)reader.ReadBigEndianUInt32();
			}
		}
		return array;
	}

	public PackedTable AsNodeView()
	{
		return PackedTable.Read(this);
	}

	/// <summary>
	/// Seek(0) returns to the position the stream had when this reader was created.
	/// </summary>
	public void Seek(int offset)
	{
		reader.BaseStream.Position = startPosition + offset;
	}
}
