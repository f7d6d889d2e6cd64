/// <summary>
/// Read-only record of a span's start, end, position and capacity, plus its parent node and name,
/// all fixed by the internal constructor. Nothing checks that these values agree, so callers must
/// pass consistent ones.
/// </summary>
internal class Segment {
	private long start;
	private long end;
	private long position;
	private long capacity;
	private DomNode parent;
	private string name;
	internal Segment(long start, long end, long position, long capacity, DomNode parent, string name)
	{
		this.start = start;
		this.end = end;
		this.position = position;
		this.capacity = capacity;
		this.parent = parent;
		this.name = name;
	}

	public long Start
	{
		get
		{
			return start;
		}
	}

	public long End
	{
		get
		{
			return end;
		}
	}

	public long Position
	{
		get
		{
			return position;
		}
	}

	public long Capacity
	{
		get
		{
			return capacity;
		}
	}

	public DomNode Parent
	{
		get
		{
			return parent;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}
}
