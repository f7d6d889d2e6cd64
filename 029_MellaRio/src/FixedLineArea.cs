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
	public int Count()
	{
		return inner.Count();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Depth()
	{
		return 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Limit()
	{
		return inner.Count();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSmall()
	{
		return inner.Count() < 2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NodeKind5 Player()
	{
		return inner.Player();
	}

	/// <summary>
	/// The column argument is ignored, so reads always stay on the fixed line.
	/// </summary>
	public Operand Lookup(int index, int column)
	{
		return inner.Lookup(index, line);
	}

	public void Reset()
	{
		inner.Reset();
		started = false;
	}

	/// <summary>
	/// Any column other than the fixed line is refused without moving.
	/// </summary>
	public bool MoveTo(int index, int column)
	{
		if (column != line)
		{
			return false;
		}
		started = true;
		return inner.MoveTo(index, line);
	}

	/// <summary>
	/// On the first call it starts at offset 0. Later calls step one past the current offset. Cells
	/// whose Base differs from line are skipped until one matches or the inner area runs out.
	/// </summary>
	public bool Solve()
	{
		if (!started)
		{
			started = true;
			if (!inner.MoveTo(0, line))
			{
				return false;
			}
			if (inner.Base() == line)
			{
				return true;
			}
		}
		while (true)
		{
			if (!inner.MoveTo(inner.Offset() + 1, line))
			{
				return false;
			}
			if (inner.Base() == line)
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
	public int Offset()
	{
		return inner.Offset();
	}

	/// <summary>
	/// The area is one line thick, so every cell reports line 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int Base()
	{
		return 0;
	}

	/// <summary>
	/// When there is a single cell, the area itself is returned. Otherwise the cell at index is
	/// wrapped on its own.
	/// </summary>
	public AreaTag Slice(int index)
	{
		if (Count() == 1)
		{
			return this;
		}
		return new EmptyResult(Lookup(index, 0));
	}

	public AreaTag Wrap(int index)
	{
		return this;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Width()
	{
		return inner.Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Height()
	{
		return inner.Height();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Start()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Ceiling()
	{
		return 0;
	}
}
