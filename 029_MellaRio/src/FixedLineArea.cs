/// <summary>
/// Presents one fixed column, given by line, of a wrapped AreaTag as a one-row area. Size, kind,
/// order and current-item queries go straight to the inner area, while every lookup and move passes
/// line as the column, so MoveTo and MoveNext only land on cells of that column.
/// </summary>
internal class FixedLineArea : AreaTag
{
	private AreaTag inner;

	private int line;

	private bool started;

	public FixedLineArea(AreaTag area, int line)
	{
		inner = area;
		this.line = line;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return inner.Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		return 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return inner.Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSingle()
	{
		return inner.Width() < 2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NodeKind5 Kind()
	{
		return inner.Kind();
	}

	public Operand FindItem(int index, int column)
	{
		// The column argument is ignored and the fixed line is used instead.
		return inner.FindItem(index, line);
	}

	public void Reset()
	{
		inner.Reset();
		started = false;
	}

	public bool MoveTo(int index, int column)
	{
		// Any other column fails at once, without moving the inner area or setting started.
		if (column != line)
		{
			return false;
		}
		started = true;
		return inner.MoveTo(index, line);
	}

	/// <summary>
	/// On the first call it starts at offset 0. Later calls step one past the current offset. Cells
	/// whose CurrentOffset differs from line are skipped until one matches or the inner area runs out.
	/// </summary>
	public bool MoveNext()
	{
		if (!started)
		{
			started = true;
			if (!inner.MoveTo(0, line))
			{
				return false;
			}
			if (inner.CurrentOffset() == line)
			{
				return true;
			}
		}
		while (true)
		{
			// Steps one past the inner base offset on each pass, until a cell whose offset equals
			// line turns up.
			if (!inner.MoveTo(inner.BaseOffset() + 1, line))
			{
				return false;
			}
			if (inner.CurrentOffset() == line)
			{
				return true;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Operand Current()
	{
		return inner.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int BaseOffset()
	{
		return inner.BaseOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CurrentOffset()
	{
		// The area has a single row (Length is 1), so its offset is reported as 0, as LowOffset
		// and HighOffset also do.
		return 0;
	}

	public AreaTag MoveBy(int index)
	{
		if (Width() == 1)
		{
			return this;
		}
		// FindItem swaps the 0 column for line, so EmptyResult gets the inner item at index on the
		// fixed column.
		return new EmptyResult(FindItem(index, 0));
	}

	public AreaTag ResolveAt(int index)
	{
		return this;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int LowOrder()
	{
		return inner.LowOrder();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int HighOrder()
	{
		return inner.HighOrder();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int LowOffset()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int HighOffset()
	{
		return 0;
	}
}
