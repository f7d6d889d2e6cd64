using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

/// <summary>
/// Wraps a DataReader and records the stream position at construction, so later seeks are relative
/// to that starting point. The read methods forward to the wrapped reader.
/// </summary>
internal class OffsetReader
{
	private readonly long startPosition;

	private readonly DataReader reader;

	public OffsetReader(DataReader reader)
	{
		this.reader = reader;
		startPosition = reader.yji().Position;
	}

	[SpecialName]
	public Stream BaseStream()
	{
		return reader.yji();
	}

	public byte[] ReadBytes(int count)
	{
		return reader.yjo(count);
	}

	public short ReadInt16()
	{
		return reader.yjq();
	}

	public ushort ReadUInt16()
	{
		return reader.yjn();
	}

	/// <summary>
	/// Gives the same result as ReadInt16: both read through yjq.
	/// </summary>
	public short ReadInt16Value()
	{
		short result = reader.yjq();
		return result;
	}

	/// <summary>
	/// The kind argument chooses which underlying read fills each slot. Kinds outside 1 to 4 read
	/// nothing and leave the array all zeros.
	/// </summary>
	public int[] ReadIntArray(short kind, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			switch (kind)
			{
			case 1:
				array[i] = reader.yjq();
				break;
			case 2:
				array[i] = reader.yjn();
				break;
			case 3:
				array[i] = reader.yjp();
				break;
			case 4:
				// Kind 4 is cast to int, so any part of the value beyond int's range is lost.
				array[i] = (int)reader.yjl();
				break;
			}
		}
		return array;
	}

	public IndexBuffer CreateSubReader()
	{
		return IndexBuffer.Read(this);
	}

	/// <summary>
	/// The offset counts from the position recorded at construction. For example, a start of 100
	/// and SeekTo(8) put the stream at 108.
	/// </summary>
	public void SeekTo(int offset)
	{
		reader.yji().Position = startPosition + offset;
	}
}
