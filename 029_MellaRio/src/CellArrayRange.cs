/*
 * Presents a jagged array of formatters as a two-dimensional range whose stored indices are
 * shifted by a row offset, a column offset and optional per-row column shifts. Locate turns
 * absolute coordinates into array indices for random lookups. Reset, MoveTo and MoveNext walk the
 * non-null cells of the firstRow..lastRow, firstColumn..lastColumn window in row-major order,
 * sharing the current-row fields that LoadRow fills. MoveNext therefore only works after Reset or
 * MoveTo has loaded a row. Slice and Trim hand out one-row and one-column views.
 */
using System;

internal partial class CellArrayRange : IRowCollection
{
	private readonly SlotKind kind;

	private readonly IRangeFormatter[][] cells;

	private readonly int rowCount;

	private readonly int columnCount;

	private readonly int rowOffset;

	private readonly int columnOffset;

	private readonly int firstRow;

	private readonly int lastRow;

	private readonly int firstColumn;

	private readonly int lastColumn;

	/// <summary>
	/// Extra column shift per stored row; rows past the end of this array use only columnOffset.
	/// </summary>
	private readonly int[] rowColumnOffsets;

	private int currentRow;

	private int currentColumn;

	private IRangeFormatter[] currentCells;

	private int currentRowLength;

	private int currentColumnOffset;

	public int Rows => rowCount;

	public int Columns => columnCount;

	public int Rank => Rows * Columns;

	public bool IsComplete => rowCount == 1 && columnCount == 1;

	public SlotKind Kind => kind;

	/// <summary>
	/// Read this only after a move has returned true; it gives the cell under the cursor.
	/// </summary>
	public IRangeFormatter Current => cells[currentRow][currentColumn];

	/// <summary>
	/// Start and End give the cursor's absolute row and column by adding back the offsets that the
	/// walk removed.
	/// </summary>
	public int Start => currentRow + rowOffset;

	public int End => currentColumn + currentColumnOffset;

	public int PreviousIndex => firstRow + rowOffset;

	public int FirstIndex => lastRow + rowOffset;

	public int NextIndex => firstColumn;

	public int LastIndex => lastColumn;

	public CellArrayRange(IRangeFormatter[][] source)
		: this(source, 0, 0, null, source.Length, source[0].Length, SlotKind.Array)
	{
	}

	public IRangeFormatter Locate(int row, int column)
	{
		// With one row or one column, the incoming index is replaced by zero before the offset is
		// subtracted.
		if (rowCount == 1)
		{
			row = 0;
		}
		row -= rowOffset;
		if (row < firstRow || row > lastRow)
		{
			return null;
		}
		IRangeFormatter[] rowCells = cells[row];
		if (rowCells == null)
		{
			return null;
		}
		if (columnCount == 1)
		{
			column = 0;
		}
		column -= columnOffset;
		// Example: columnOffset 2, a row shift of 1 and column 5 give index 2 in that row's array.
		if (rowColumnOffsets != null && row < rowColumnOffsets.Length)
		{
			column -= rowColumnOffsets[row];
		}
		if (column < 0 || column >= rowCells.Length)
		{
			return null;
		}
		return rowCells[column];
	}

	public void Reset()
	{
		currentRow = firstRow - 1;
		if (MoveToNextRow())
		{
			// Steps back one column so that the first MoveNext lands on the cell just found
			// instead of skipping past it.
			currentColumn--;
		}
	}

	public bool MoveTo(int row, int column)
	{
		row -= rowOffset;
		if (row > lastRow)
		{
			return false;
		}
		if (row < firstRow)
		{
			currentRow = firstRow - 1;
			return MoveToNextRow();
		}
		if (currentRow != row)
		{
			currentRow = row;
			if (!LoadRow())
			{
				return MoveToNextRow();
			}
		}
		column -= currentColumnOffset;
		if (column == currentColumn)
		{
			return true;
		}
		// Aims one before the target, clamped to firstColumn, so that MoveNext stops at the first
		// non-null cell at or after it.
		currentColumn = Math.Max(column, firstColumn - currentColumnOffset) - 1;
		return MoveNext();
	}

	public bool MoveNext()
	{
		if (currentRow > lastRow)
		{
			return false;
		}
		currentColumn++;
		if (currentColumn < currentRowLength && (currentCells[currentColumn] != null || MoveToNextCell()))
		{
			return true;
		}
		return MoveToNextRow();
	}

	private bool LoadRow()
	{
		currentCells = cells[currentRow];
		if (rowColumnOffsets != null)
		{
			if (currentRow < rowColumnOffsets.Length)
			{
				currentColumnOffset = columnOffset + rowColumnOffsets[currentRow];
			}
			else
			{
				currentColumnOffset = columnOffset;
			}
		}
		if (currentCells == null)
		{
			return false;
		}
		// Clips the row to lastColumn: with lastColumn 10, an offset of 3 and 20 stored cells,
		// only indices 0..7 are walked.
		currentRowLength = Math.Min(currentCells.Length, lastColumn - currentColumnOffset + 1);
		if (currentRowLength < 1)
		{
			return false;
		}
		currentColumn = Math.Max(0, firstColumn - currentColumnOffset);
		return true;
	}

	private bool MoveToNextRow()
	{
		while (true)
		{
			currentRow++;
			if (currentRow > lastRow)
			{
				return false;
			}
			// Skips rows that are null, that clip to nothing or that hold only nulls from the
			// start column onward.
			if (LoadRow() && (currentCells[currentColumn] != null || MoveToNextCell()))
			{
				return true;
			}
		}
	}

	private bool MoveToNextCell()
	{
		do
		{
			currentColumn++;
			if (currentColumn >= currentRowLength)
			{
				return false;
			}
		}
		while (currentCells[currentColumn] == null);
		return true;
	}

	public IRowCollection Slice(int rowIndex)
	{
		if (rowCount == 1)
		{
			return this;
		}
		IRangeFormatter[] rowCells = cells[rowIndex];
		int offset = columnOffset;
		if (rowColumnOffsets != null && rowIndex < rowColumnOffsets.Length)
		{
			offset = columnOffset + rowColumnOffsets[rowIndex];
		}
		// Passes this row's effective column offset, which is the range's own offset plus any
		// per-row shift.
		return new ArrayView(rowCells, false, offset, columnCount, 0, 1, kind);
	}

	public IRowCollection Trim(int index)
	{
		if (columnCount == 1)
		{
			return this;
		}
		return new TileSpan(cells, index, rowOffset, rowCount, kind);
	}
}
