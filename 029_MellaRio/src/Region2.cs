/// <summary>
/// An immutable rectangle of cells given by its first and last row and column. The constructor
/// stores the four bounds as given without checking their order, and each getter returns one of
/// them.
/// </summary>
internal class Region2
{
	private readonly int firstRow;

	private readonly int firstColumn;

	private readonly int lastRow;

	private readonly int lastColumn;

	public Region2(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.firstRow = firstRow;
		this.firstColumn = firstColumn;
		this.lastRow = lastRow;
		this.lastColumn = lastColumn;
	}

	public int FirstRow()
	{
		return firstRow;
	}

	public int FirstColumn()
	{
		return firstColumn;
	}

	public int LastRow()
	{
		return lastRow;
	}

	public int LastColumn()
	{
		return lastColumn;
	}
}
