/// <summary>
/// Stores a start plus an end and an extent, all changeable after construction; the end starts at
/// zero and the extent at 65535 until they are set.
/// </summary>
internal class ColumnRange
{
	internal ColumnRange(int start)
	{
		this.start = start;
	}

	public int GetEnd()
	{
		return this.end;
	}

	public int GetExtent()
	{
		return this.extent;
	}

	internal void SetEnd(int value)
	{
		this.end = value;
	}

	internal void SetExtent(int value)
	{
		this.extent = value;
	}

	public int GetStart()
	{
		return this.start;
	}

	internal void SetStart(int value)
	{
		this.start = value;
	}

	private int start;

	private int end;

	private int extent = 65535;
}
