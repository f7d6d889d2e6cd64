/*
 * Plain mutable holder pairing a table cell with its horizontal and vertical merge values and its
 * column and row spans; the setters do no checks, so any int, including zero or negative, is
 * stored.
 */
using WelriTec;
using WelriTec.Documents;

internal class CellSpanInfo
{
	private CellMerge horizontalMerge;

	private CellMerge verticalMerge;

	private TableCell cell;

	/// <summary>
	/// Both spans start at 1, not 0, for a new instance.
	/// </summary>
	private int columnSpan = 1;

	private int rowSpan = 1;

	internal int ColumnSpan
	{
		get
		{
			return columnSpan;
		}
		set
		{
			columnSpan = value;
		}
	}

	internal int RowSpan
	{
		get
		{
			return rowSpan;
		}
		set
		{
			rowSpan = value;
		}
	}

	internal CellMerge HorizontalMerge
	{
		get
		{
			return horizontalMerge;
		}
		set
		{
			horizontalMerge = value;
		}
	}

	internal CellMerge VerticalMerge
	{
		get
		{
			return verticalMerge;
		}
		set
		{
			verticalMerge = value;
		}
	}

	internal TableCell Cell
	{
		get
		{
			return cell;
		}
		set
		{
			cell = value;
		}
	}
}
