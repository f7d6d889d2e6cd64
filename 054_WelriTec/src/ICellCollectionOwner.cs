/// <summary>
/// Extends IElementHost with a row format, row, column and total counts, and lookups by position.
/// </summary>
internal interface ICellCollectionOwner : IElementHost
{
	IRowFormatData Format { get; }

	int RowCount { get; }

	int ColumnCount { get; }

	int Count { get; }

	IRowCollection GetCell(int row, int column);

	IElementHost GetRow(int index);
}
