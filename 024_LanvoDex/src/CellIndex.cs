/// <summary>
/// Pairs an unsigned 16-bit row index with a signed 16-bit column index.
/// </summary>
internal struct CellIndex
{
	public ushort RowIndex;

	public short ColumnIndex;
}
