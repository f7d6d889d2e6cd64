/// <summary>
/// Holds a record's stream position, length, flags, count, values array and byte buffer. FindRange
/// reads Values as 1-based offsets in which zero marks an empty slot.
/// </summary>
internal class SymbolRecord
{
	private int count;
	private byte flags;
	private int[] values;
	private byte[] buffer;
	private long position;
	private long length;

	public long Position
	{
		get { return position; }
		set { position = value; }
	}

	public long Length
	{
		get { return length; }
		set { length = value; }
	}

	public int Count
	{
		get { return count; }
		set { count = value; }
	}

	public byte Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public int[] Values
	{
		get { return values; }
		set { values = value; }
	}

	public byte[] Buffer
	{
		get { return buffer; }
		set { buffer = value; }
	}

	/// <summary>
	/// Skips zero entries to find the next used offset, then takes the gap as the size and converts
	/// the start to zero-based. Values {1,0,0,5} with index 0 gives start 0 and size 4. Values must
	/// have an element at Count, because the scan can stop there.
	/// </summary>
	public void FindRange(int index, out int start, out int size)
	{
		int next = index + 1;
		while (next < Count && Values[next] == 0)
		{
			next++;
		}

		size = Values[next] - Values[index];
		start = Values[index] - 1;
	}
}
