internal partial class CellRange4
{
	/// <summary>
	/// Bounds are stored exactly as given: neither the constructors nor the setters check that a
	/// first bound is not past its last bound or that any value is non-negative.
	/// </summary>
	private int firstRow;

	private int firstColumn;

	private int lastRow;

	private int lastColumn;

	public int FirstRow
	{
		get
		{
			return firstRow;
		}
		set
		{
			firstRow = value;
		}
	}

	public int FirstColumn
	{
		get
		{
			return firstColumn;
		}
		set
		{
			firstColumn = value;
		}
	}

	public int LastRow
	{
		get
		{
			return lastRow;
		}
		set
		{
			lastRow = value;
		}
	}

	public int LastColumn
	{
		get
		{
			return lastColumn;
		}
		set
		{
			lastColumn = value;
		}
	}

	/// <summary>
	/// Copies all four bounds field by field, so later changes to either range do not affect the
	/// other; a null source throws.
	/// </summary>
	internal CellRange4(CellRange4 source)
	{
		firstRow = source.firstRow;
		firstColumn = source.firstColumn;
		lastRow = source.lastRow;
		lastColumn = source.lastColumn;
	}

	public CellRange4(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.firstRow = firstRow;
		this.firstColumn = firstColumn;
		this.lastRow = lastRow;
		this.lastColumn = lastColumn;
	}
}
