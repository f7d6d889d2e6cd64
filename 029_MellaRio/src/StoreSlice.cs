/*
 * Wraps another row collection so that it shows only the row given to the constructor. Locate and
 * MoveTo always pass that row to the source, and MoveTo returns false for any other row. Start,
 * FirstIndex and PreviousIndex report 0. The started flag lets the first IsReady call place the
 * source at column 0 of the row; later calls advance the source, and Reset clears the flag.
 */
using System;

internal class StoreSlice : IRowCollection
{
	private IRowCollection source;

	private int row;

	private bool started;

	public StoreSlice(IRowCollection source, int row)
	{
		this.source = source;
		this.row = row;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return source.Count();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Rank()
	{
		return source.Count();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsComplete()
	{
		// True when the source holds zero or one item.
		return source.Count() < 2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SlotKind Kind()
	{
		return source.Kind();
	}

	public IRangeFormatter Locate(int rowIndex, int column)
	{
		return source.Locate(row, column);
	}

	public void Reset()
	{
		source.Reset();
		started = false;
	}

	public bool MoveTo(int rowIndex, int column)
	{
		if (rowIndex != row)
		{
			return false;
		}
		started = true;
		return source.MoveTo(row, column);
	}

	public bool IsReady()
	{
		bool moved;
		// The first call positions the source instead of advancing it, which keeps the row's first
		// cell from being skipped.
		if (!started)
		{
			started = true;
			moved = source.MoveTo(row, 0);
		}
		else
		{
			moved = source.IsReady();
		}
		if (!moved)
		{
			return false;
		}
		// Readiness also requires that the source's current start has not moved past the wrapped
		// row.
		return source.Start() <= row;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IRangeFormatter Current()
	{
		return source.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Start()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int End()
	{
		return source.End();
	}

	public IRowCollection Slice(int index)
	{
		// Returns itself whatever index is passed, since only one row is exposed.
		return this;
	}

	public IRowCollection Trim(int column)
	{
		// When the count is not 1, the cell at column of the wrapped row is placed in an
		// EmptyCursor instead.
		if (Count() != 1)
		{
			return new EmptyCursor(Locate(0, column));
		}
		return this;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int FirstIndex()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int PreviousIndex()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int LastIndex()
	{
		return source.LastIndex();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int NextIndex()
	{
		return source.NextIndex();
	}
}
