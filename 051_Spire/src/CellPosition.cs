/// <summary>
/// Contains row and column indices.
/// </summary>
internal class CellPosition
{
	/// <summary>
	/// Row index.
	/// </summary>
	private int row = -1;
	/// <summary>
	/// Column index.
	/// </summary>
	private int column = -1;

	/// <summary>
	/// Initializes instance of the CellPosition class.
	/// </summary>
	public CellPosition()
	{
	}

	/// <summary>
	/// Row index.
	/// </summary>
	public int Row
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

	/// <summary>
	/// Column index.
	/// </summary>
	public int Column
	{
		get
		{
            return column;
		}
		set
		{
            column = value;
		}
	}
}
