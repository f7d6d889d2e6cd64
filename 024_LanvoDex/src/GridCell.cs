/// <summary>
/// Pairs a row number with a column number to name one grid position.
/// </summary>
internal struct GridCell
{
	public int Row;

	public int Column;
}
