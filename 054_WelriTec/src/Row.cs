/*
 * Represents a table row that holds a list of cell formats, a row format that is created on demand
 * and points back to this row, and flags that control page breaks and splitting.
 */
using System;
using System.Collections.Generic;
using WelriTec;

[Serializable]
internal class Row : ElementBase2
{
	private bool isHeader;
	private List<CellFormat2> cells;
	private RowFormat2 rowFormat;
	private int rowIndex;
	private bool allowBreakAcrossPages;
	private bool isCantSplit;
	/// <summary>
	/// GridSpan starts at 1 rather than 0 whenever the caller never assigns it.
	/// </summary>
	private int gridSpan = 1;

	public Row()
	{
		// Cells can be assigned only by the constructor, so the list reference never changes after
		// construction; callers add and remove cells through the list itself.
		Cells = new List<CellFormat2>();
	}

	public bool IsHeader
	{
		get
		{
			return isHeader;
		}
		set
		{
			isHeader = value;
		}
	}

	public List<CellFormat2> Cells
	{
		get
		{
			return cells;
		}
		private set
		{
			cells = value;
		}
	}

	public RowFormat2 RowFormat
	{
		get
		{
			if (rowFormat == null)
			{
				rowFormat = new RowFormat2();
				// A row format created here is given this row as its Owner, just as in the setter,
				// so every format reached through this property points back to its row.
				rowFormat.Owner = this;
			}
			return rowFormat;
		}
		set
		{
			rowFormat = value;
			// The setter dereferences the value to set Owner, so assigning null throws a
			// NullReferenceException.
			rowFormat.Owner = this;
		}
	}

	public int GridSpan
	{
		get
		{
			return gridSpan;
		}
		set
		{
			gridSpan = value;
		}
	}

	internal int RowIndex
	{
		get
		{
			return rowIndex;
		}
		set
		{
			rowIndex = value;
		}
	}

	public bool AllowBreakAcrossPages
	{
		get
		{
			return allowBreakAcrossPages;
		}
		set
		{
			allowBreakAcrossPages = value;
		}
	}

	public bool IsCantSplit
	{
		get
		{
			return isCantSplit;
		}
		set
		{
			isCantSplit = value;
		}
	}

	/// <summary>
	/// Returns the last cell, appending a fresh CellFormat2 first when the list is empty, so the
	/// result is never null and an empty row then holds one cell.
	/// </summary>
	public CellFormat2 LastOrAddCell()
	{
		if (Cells.Count > 0)
		{
			return Cells[Cells.Count - 1];
		}
		CellFormat2 cell = new CellFormat2();
		Cells.Add(cell);
		return cell;
	}

	public override string ToString()
	{
		return "Row " + rowIndex;
	}
}
