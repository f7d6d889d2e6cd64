/// <summary>
/// Walks the entries of one row that lie between columns first and last as a one-column area, with
/// each position given as an offset from first. The constructor fixes an index window, lowIndex to
/// highIndex, once. An empty window has lowIndex above highIndex and both offsets at -1. MoveTo and
/// MoveNext step currentIndex through the window, and LoadCurrent sets the currentItem and
/// currentValue that Current and CurrentOffset read.
/// </summary>
internal class CellRangeCursor : AreaTag
{
	private readonly int first;

	private readonly int last;

	private readonly int lowIndex;

	private readonly int highIndex;

	private readonly int lowOffset;

	private readonly int highOffset;

	private readonly Row2 row;

	private readonly ParseContext context;

	private int currentIndex;

	private EvaluationContext2 currentItem;

	private Operand currentValue;

	public CellRangeCursor(ParseContext context, Row2 row, int first, int last)
	{
		this.context = context;
		this.row = row;
		this.first = first;
		this.last = last;
		int low = 0;
		int high = -1;
		int count = (row != null) ? this.row.arjs() : 0;
		if (count > 0)
		{
			// A negative search result is decoded as -result-2, the entry before where last would
			// fall, so high becomes the last entry at or before last. A result of -1 leaves the
			// window empty.
			high = this.row.arjv(this.last, 0, count - 1);
			if (high != -1)
			{
				if (high < 0)
				{
					high = -high - 2;
				}
				// Here a negative result is decoded as -result-1, the first entry after first. For
				// example, if misses are encoded as -(insertion point)-1, entries at columns 2, 5
				// and 9 with first 3 and last 7 give low and high of 1, so both offsets are 2.
				low = this.row.arjv(this.first, 0, high);
				if (low < 0)
				{
					low = -low - 1;
				}
				// Entries with a null llc are trimmed from both ends; if all of them are null,
				// high drops below low and the window is empty.
				while (high >= low && this.row.arka(high).llc == null)
				{
					high--;
				}
				if (low < high)
				{
					while (low <= high && this.row.arka(low).llc == null)
					{
						low++;
					}
				}
			}
		}
		this.lowIndex = low;
		this.highIndex = high;
		if (this.lowIndex <= this.highIndex)
		{
			this.lowOffset = this.row.arka(this.lowIndex).llt() - this.first;
			if (this.lowIndex >= this.highIndex)
			{
				this.highOffset = this.lowOffset;
			}
			else
			{
				this.highOffset = this.row.arka(this.highIndex).llt() - this.first;
			}
		}
		else
		{
			this.highOffset = -1;
			this.lowOffset = -1;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		return this.last - this.first + 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return this.Length();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSingle()
	{
		return this.first == this.last;
	}

	public Operand FindItem(int column, int offset)
	{
		if (this.highIndex >= this.lowIndex)
		{
			// A one-cell range answers every offset with its single cell, and column is ignored.
			if (this.first == this.last)
			{
				offset = 0;
			}
			int num = this.row.arjv(offset + this.first, this.lowIndex, this.highIndex);
			if (num >= 0)
			{
				return CellValueEvaluator.aklb(this.row.arka(num), this.context);
			}
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NodeKind5 Kind()
	{
		return NodeKind5.ExactlyOne;
	}

	public void Reset()
	{
		this.currentIndex = this.lowIndex - 1;
	}

	public bool MoveTo(int column, int offset)
	{
		if (this.highIndex < this.lowIndex)
		{
			return false;
		}
		if (offset <= this.lowOffset)
		{
			this.currentIndex = this.lowIndex - 1;
			return this.MoveNext();
		}
		if (offset > this.highOffset)
		{
			return false;
		}
		if (offset == this.highOffset)
		{
			this.currentIndex = this.highIndex - 1;
			return this.MoveNext();
		}
		// A hit is stepped back one so that MoveNext lands on it. A miss is decoded to the entry
		// before the search point, so MoveNext reaches the next entry past offset.
		this.currentIndex = this.row.arjv(offset + this.first, this.lowIndex, this.highIndex);
		if (this.currentIndex >= 0)
		{
			this.currentIndex--;
		}
		else
		{
			this.currentIndex = -this.currentIndex - 2;
		}
		return this.MoveNext();
	}

	public bool MoveNext()
	{
		this.currentIndex++;
		// Entries whose evaluated value is null are skipped.
		while (this.currentIndex <= this.highIndex)
		{
			if (this.LoadCurrent())
			{
				return true;
			}
			this.currentIndex++;
		}
		return false;
	}

	private bool LoadCurrent()
	{
		this.currentItem = this.row.arka(this.currentIndex);
		this.currentValue = CellValueEvaluator.aklb(this.currentItem, this.context);
		return this.currentValue != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Operand Current()
	{
		return this.currentValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int BaseOffset()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CurrentOffset()
	{
		// Valid only after MoveNext or MoveTo has returned true, because LoadCurrent is what sets
		// currentItem.
		return this.currentItem.GetColumn() - this.first;
	}

	public AreaTag MoveBy(int offset)
	{
		return this;
	}

	public AreaTag ResolveAt(int offset)
	{
		if (offset > this.highOffset || offset < this.lowOffset)
		{
			return new EmptyResult(null);
		}
		int num = this.row.arjv(offset + this.first, this.lowIndex, this.highIndex);
		if (num >= 0)
		{
			return new EmptyResult(CellValueEvaluator.aklb(this.row.arka(num), this.context));
		}
		return new EmptyResult(null);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int LowOrder()
	{
		// An empty window has both offsets at -1, so this returns -1 for it.
		if (this.lowOffset >= 0)
		{
			return 0;
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int HighOrder()
	{
		if (this.highOffset >= 0)
		{
			return 0;
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int LowOffset()
	{
		return this.lowOffset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int HighOffset()
	{
		return this.highOffset;
	}
}
