/// <summary>
/// Holds a row and column pair; == treats two points as equal only when both their rows and their
/// columns match.
/// </summary>
internal struct IntPoint : sprẻ
{
	public int Row;

	public int Column;

	public IntPoint(int row, int column)
	{
		Row = row;
		Column = column;
	}

	public static bool operator ==(IntPoint left, IntPoint right)
	{
		if (left.Row == right.Row)
		{
			return left.Column == right.Column;
		}
		return false;
	}

	public static bool operator !=(IntPoint left, IntPoint right)
	{
		return !(left == right);
	}
}
