/*
 * Tracks a selection as a list of rectangular ranges, plus an active cell and the position in that
 * list of the range holding it. AddRange grows or replaces the list, SelectCell moves the active
 * cell and adds a one-cell range if no range contains it, and CopyFrom merges another selection
 * into this one.
 */
using System.Collections;

internal class CellSelection
{
	private byte kind;

	private int row;

	private short column;

	private short index;

	private ArrayList ranges;

	internal CellSelection(int selectionKind)
	{
		kind = (byte)selectionKind;
		ranges = new ArrayList();
	}

	internal void AddRange(int firstRow, int firstColumn, int rowCount, int columnCount, bool replace)
	{
		if (replace)
		{
			ranges.Clear();
		}
		// The end bounds are inclusive, so firstRow 2 with rowCount 3 gives rows 2 to 4.
		ranges.Add(RangeBounds.Create(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1));
		// Only a replacing call moves the active cell, to the new range's top-left corner.
		if (replace)
		{
			row = firstRow;
			column = (short)firstColumn;
		}
	}

	internal void SelectCell(int cellRow, int cellColumn)
	{
		row = cellRow;
		column = (short)cellColumn;
		index = -1;
		// FirstX and LastX bound rows and FirstY and LastY bound columns; the first matching range
		// wins when ranges overlap.
		for (int i = 0; i < ranges.Count; i++)
		{
			RangeBounds range = (RangeBounds)ranges[i];
			if (cellRow >= range.FirstX && cellRow <= range.LastX && cellColumn >= range.FirstY && cellColumn <= range.LastY)
			{
				index = (short)i;
				break;
			}
		}
		// With no range containing the cell, index ends up pointing at the single-cell range
		// appended here.
		if (index == -1)
		{
			RangeBounds cell = new RangeBounds();
			cell.FirstX = cellRow;
			cell.LastX = cellRow;
			cell.FirstY = cellColumn;
			cell.LastY = cellColumn;
			index = (short)ranges.Count;
			ranges.Add(cell);
		}
	}

	internal byte Kind2
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public ArrayList Ranges2
	{
		get
		{
			return ranges;
		}
		set
		{
			ranges = value;
		}
	}

	internal int Row2
	{
		get
		{
			return row;
		}
		set
		{
			row = value;
		}
	}

	internal int Column2
	{
		get
		{
			return column;
		}
		set
		{
			column = (short)value;
		}
	}

	internal string Reference
	{
		get
		{
			return FormatDetector.FormatCellAddress(row, column);
		}
	}

	internal int Index2
	{
		get
		{
			return index;
		}
		set
		{
			index = (short)value;
		}
	}

	internal void CopyFrom(CellSelection other)
	{
		column = other.column;
		index = other.index;
		row = other.row;
		kind = other.kind;
		// Ranges are appended after any already held, not swapped in.
		for (int i = 0; i < other.ranges.Count; i++)
		{
			ranges.Add((RangeBounds)other.ranges[i]);
		}
	}
}
