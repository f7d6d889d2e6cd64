/*
 * Holds one table cell as it is built, together with its row and column span counts and its
 * vertical and horizontal merge states.
 */
using WelriTec.Documents;
using WelriTec;

internal class RtfCellInfo
{
	/// <summary>
	/// Spans start at 1 for an unmerged cell. ReadMergeSpans replaces them and sets the matching
	/// merge state to Start.
	/// </summary>
	private int rowSpan = 1;

	private int columnSpan = 1;

	private CellMerge verticalMerge;

	private CellMerge horizontalMerge;

	private TableCell cell;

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

	public RtfCellInfo()
	{
	}
}
