/// <summary>
/// Holds one parsed index: its item count, a flag byte, the offset table, the payload bytes and the
/// stream range it was read from. ComputeRange turns the offset table into a zero-based start and a
/// byte length for one item. The offset table must hold at least Count()+1 entries, because the
/// scan can reach position Count().
/// </summary>
internal class CffIndex
{
	private int count;

	private byte flag;

	private int[] indexes;

	private byte[] payload;

	private long startOffset;

	private long endOffset;

	public long StartOffset()
	{
		return startOffset;
	}

	public void StartOffset(long value)
	{
		startOffset = value;
	}

	public long EndOffset()
	{
		return endOffset;
	}

	public void EndOffset(long value)
	{
		endOffset = value;
	}

	public int Count()
	{
		return count;
	}

	public void Count(int value)
	{
		count = value;
	}

	public byte Flag()
	{
		return flag;
	}

	public void Flag(byte value)
	{
		flag = value;
	}

	public int[] Indexes()
	{
		return indexes;
	}

	public void Indexes(int[] value)
	{
		indexes = value;
	}

	public byte[] Payload()
	{
		return payload;
	}

	public void Payload(byte[] value)
	{
		payload = value;
	}

	public void ComputeRange(int index, out int start, out int length)
	{
		int next = index + 1;
		while (next < Count() && Indexes()[next] == 0)
		{
			next++;
		}
		length = Indexes()[next] - Indexes()[index];
		start = Indexes()[index] - 1;
	}
}
