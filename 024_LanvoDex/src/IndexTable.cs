/// <summary>
/// Holds one-based offsets plus start and end positions; FindRange turns an entry into a zero-based
/// offset and a length.
/// </summary>
internal class IndexTable
{
	private int _count;

	private byte _flags;

	private int[] _entries;

	private byte[] _data;

	private long _startOffset;

	private long _endOffset;

	public long StartOffset
	{
		get
		{
			return _startOffset;
		}
		set
		{
			_startOffset = value;
		}
	}

	public long EndOffset
	{
		get
		{
			return _endOffset;
		}
		set
		{
			_endOffset = value;
		}
	}

	public int Count
	{
		get
		{
			return _count;
		}
		set
		{
			_count = value;
		}
	}

	public byte Flags
	{
		get
		{
			return _flags;
		}
		set
		{
			_flags = value;
		}
	}

	public int[] Entries
	{
		get
		{
			return _entries;
		}
		set
		{
			_entries = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return _data;
		}
		set
		{
			_data = value;
		}
	}

	public void FindRange(int index, out int offset, out int length)
	{
		int next = index + 1;
		// Zero entries are skipped so the length reaches the next nonzero offset, and Entries
		// needs an element at Count if the scan runs off the end. Example: Entries {1,4,0,9},
		// Count 3 and index 1 give length 5 and offset 3.
		while (next < Count && Entries[next] == 0)
		{
			next++;
		}
		length = Entries[next] - Entries[index];
		offset = Entries[index] - 1;
	}
}
