/*
 * Pairs a TableRow with a list of CellMergeState sized to capacity. Both are set only by the
 * constructor, but the list stays mutable through Cells.
 */
using System.Collections.Generic;
using WelriTec;

internal class Record
{
	private TableRow row;

	private List<CellMergeState> cells;

	internal TableRow Row
	{
		get
		{
			return this.row;
		}
	}

	internal List<CellMergeState> Cells
	{
		get
		{
			return this.cells;
		}
	}

	internal Record(int capacity, TableRow row)
	{
		this.cells = new List<CellMergeState>(capacity);
		this.row = row;
	}
}
