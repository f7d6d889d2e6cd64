/// <summary>
/// Holds an integer start, end and step and a long offset, each set once in the constructor and
/// read through accessor methods; nothing checks their order or ranges.
/// </summary>
internal class RangeEntry
{
	private readonly int end;

	private readonly int step;

	private readonly int start;

	private readonly long offset;

	public RangeEntry(int start, int end, int step, long offset)
	{
		this.start = start;
		this.end = end;
		this.step = step;
		this.offset = offset;
	}

	public int Start()
	{
		return start;
	}

	public int End()
	{
		return end;
	}

	public int Step()
	{
		return step;
	}

	public long Offset()
	{
		return offset;
	}
}
