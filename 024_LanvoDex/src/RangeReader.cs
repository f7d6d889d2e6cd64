/// <summary>
/// Reads a Block's values along one row, moving one column per ReadNext call from where SetPosition
/// placed it.
/// </summary>
internal class RangeReader
{
	private int column;

	private int row;

	private int columnCount;

	private int rowCount;

	private int counter;

	private Block block;

	internal RangeReader(Block A_0)
	{
		block = A_0;
		rowCount = A_0.anhu();
		columnCount = A_0.anht();
	}

	internal void SetPosition(int A_0, int A_1)
	{
		column = A_0;
		row = A_1;
		counter = 0;
	}

	internal int ReadNext()
	{
		// Out-of-range positions return 0; negative columns also advance, so starting at -2 yields
		// two zeros first.
		if (row < 0 || row >= rowCount || column >= columnCount)
		{
			return 0;
		}
		if (column < 0)
		{
			column++;
			return 0;
		}
		int result = block.anhv(column, row);
		column++;
		return result;
	}
}
