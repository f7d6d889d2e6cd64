/// <summary>
/// Presents one column of a source cursor as a one-wide cursor: lookups and positioning are
/// forwarded to the source with the bound column substituted, and Advance walks the source row by
/// row until it lands on that column. The started flag makes the first Advance place the source at
/// row 0, and Reset clears it so iteration starts over.
/// </summary>
internal class BoundCursor : IRowCollection
{
	private IRowCollection source;

	private int column;

	private bool started;

	public BoundCursor(IRowCollection source, int column)
	{
		this.source = source;
		this.column = column;
	}

	public int AxisCount()
	{
		return source.AxisCount();
	}

	public int Width()
	{
		return 1;
	}

	public int Rank()
	{
		return source.AxisCount();
	}

	public bool IsComplete()
	{
		return source.AxisCount() < 2;
	}

	public SlotKind Kind()
	{
		return source.Kind();
	}

	public IRangeFormatter Locate(int row, int columnIndex)
	{
		return source.Locate(row, column);
	}

	public void Reset()
	{
		source.Reset();
		started = false;
	}

	public bool MoveTo(int row, int columnIndex)
	{
		if (columnIndex != column)
		{
			return false;
		}
		started = true;
		return source.MoveTo(row, column);
	}

	public bool Advance()
	{
		if (!started)
		{
			started = true;
			if (!source.MoveTo(0, column))
			{
				return false;
			}
			if (source.End() == column)
			{
				return true;
			}
		}
		// Each pass moves the source one row past its current Start, returning true at the first
		// row whose End equals the bound column and false once MoveTo fails.
		while (source.MoveTo(source.Start() + 1, column))
		{
			if (source.End() == column)
			{
				return true;
			}
		}
		return false;
	}

	public IRangeFormatter Current()
	{
		return source.Current();
	}

	public int Start()
	{
		return source.Start();
	}

	public int End()
	{
		return 0;
	}

	public IRowCollection Slice(int index)
	{
		if (AxisCount() == 1)
		{
			return this;
		}
		return new EmptyCursor(Locate(index, 0));
	}

	public IRowCollection Trim(int index)
	{
		return this;
	}

	public virtual int FirstIndex()
	{
		return source.FirstIndex();
	}

	public virtual int PreviousIndex()
	{
		return source.PreviousIndex();
	}

	public virtual int LastIndex()
	{
		return 0;
	}

	public virtual int NextIndex()
	{
		return 0;
	}
}
