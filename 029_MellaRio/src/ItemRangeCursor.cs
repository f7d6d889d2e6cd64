/// <summary>
/// Iterates the events of a track whose columns lie between firstColumn and lastColumn, yielding
/// each event's value as resolved against the evaluating cell. The constructor fixes the event
/// index range once, dropping null-valued events at both ends, and keeps the first and last event
/// columns as offsets from firstColumn. MoveTo, Locate and Trim search only inside that range,
/// while Advance walks it and skips events whose resolved value is null.
/// </summary>
internal class ItemRangeCursor : IRowCollection
{
	private readonly int firstColumn;

	private readonly int lastColumn;

	private readonly int firstEvent;

	private readonly int lastEvent;

	private readonly int firstOffset;

	private readonly int lastOffset;

	private readonly Track track;

	private readonly FormulaEvaluationCell cell;

	private int position;

	private Cell currentCell;

	private IRangeFormatter currentValue;

	public ItemRangeCursor(FormulaEvaluationCell cell, Track track, int firstColumn, int lastColumn)
	{
		this.cell = cell;
		this.track = track;
		this.firstColumn = firstColumn;
		this.lastColumn = lastColumn;
		int first = 0;
		int last = -1;
		int count = (track == null) ? 0 : track.Count();
		if (count > 0)
		{
			last = track.BinarySearchEvent(lastColumn, 0, count - 1);
			if (last != -1)
			{
				if (last < 0)
				{
					// A negative search result r becomes -r - 2, one less than the -r - 1 used for
					// first below, so last falls on the event before the searched column and first
					// on the one after it; r = -4 gives last 2 but first 3.
					last = -last - 2;
				}
				first = track.BinarySearchEvent(firstColumn, 0, last);
				if (first < 0)
				{
					first = -first - 1;
				}
				// If every event in range has a null Value, last drops below first and the cursor
				// is empty.
				while (last >= first && track.GetEvent(last).Value == null)
				{
					last--;
				}
				while (first < last && track.GetEvent(first).Value == null)
				{
					first++;
				}
			}
		}
		firstEvent = first;
		lastEvent = last;
		if (firstEvent <= lastEvent)
		{
			// Offsets are relative to firstColumn: with firstColumn 5 and events at columns 7 and
			// 9, firstOffset is 2 and lastOffset is 4.
			firstOffset = track.GetEvent(firstEvent).Column() - firstColumn;
			if (firstEvent < lastEvent)
			{
				lastOffset = track.GetEvent(lastEvent).Column() - firstColumn;
			}
			else
			{
				lastOffset = firstOffset;
			}
		}
		else
		{
			lastOffset = -1;
			firstOffset = -1;
		}
	}

	public int AxisCount()
	{
		return 1;
	}

	public int Count()
	{
		return lastColumn - firstColumn + 1;
	}

	public int Rank()
	{
		return Count();
	}

	public bool IsComplete()
	{
		return firstColumn == lastColumn;
	}

	public IRangeFormatter Locate(int row, int columnIndex)
	{
		if (lastEvent < firstEvent)
		{
			return null;
		}
		// A single-column range maps any column index to its one column.
		if (firstColumn == lastColumn)
		{
			columnIndex = 0;
		}
		int index = track.BinarySearchEvent(columnIndex + firstColumn, firstEvent, lastEvent);
		if (index < 0)
		{
			return null;
		}
		return FormulaHelpers.ResolveSource(track.GetEvent(index), cell);
	}

	public SlotKind Kind()
	{
		return SlotKind.CellRange;
	}

	public void Reset()
	{
		position = firstEvent - 1;
	}

	public bool MoveTo(int row, int columnIndex)
	{
		if (lastEvent < firstEvent)
		{
			return false;
		}
		// position is set one before the target event so the closing Advance lands on it; a missed
		// search yields the event before the searched column, so Advance moves on to the next
		// event after it.
		if (columnIndex <= firstOffset)
		{
			position = firstEvent - 1;
		}
		else if (columnIndex > lastOffset)
		{
			return false;
		}
		else if (columnIndex == lastOffset)
		{
			position = lastEvent - 1;
		}
		else
		{
			position = track.BinarySearchEvent(columnIndex + firstColumn, firstEvent, lastEvent);
			if (position >= 0)
			{
				position--;
			}
			else
			{
				position = -position - 2;
			}
		}
		return Advance();
	}

	public bool Advance()
	{
		position++;
		while (position <= lastEvent)
		{
			if (LoadCurrent())
			{
				return true;
			}
			position++;
		}
		return false;
	}

	private bool LoadCurrent()
	{
		currentCell = track.GetEvent(position);
		currentValue = FormulaHelpers.ResolveSource(currentCell, cell);
		return currentValue != null;
	}

	public IRangeFormatter Current()
	{
		return currentValue;
	}

	public int Start()
	{
		return 0;
	}

	public int End()
	{
		return currentCell.Column() - firstColumn;
	}

	public IRowCollection Slice(int index)
	{
		return this;
	}

	public IRowCollection Trim(int index)
	{
		if (index < firstOffset || index > lastOffset)
		{
			return new EmptyCursor((IRangeFormatter)null);
		}
		int eventIndex = track.BinarySearchEvent(index + firstColumn, firstEvent, lastEvent);
		if (eventIndex < 0)
		{
			return new EmptyCursor((IRangeFormatter)null);
		}
		return new EmptyCursor(FormulaHelpers.ResolveSource(track.GetEvent(eventIndex), cell));
	}

	public int PreviousIndex()
	{
		if (firstOffset >= 0)
		{
			return 0;
		}
		return -1;
	}

	public int FirstIndex()
	{
		if (lastOffset >= 0)
		{
			return 0;
		}
		return -1;
	}

	public int NextIndex()
	{
		return firstOffset;
	}

	public int LastIndex()
	{
		return lastOffset;
	}
}
