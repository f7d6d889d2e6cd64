/*
 * Selects which cell dimension to format: row height or column width.
 */
namespace Spire.Spreadsheet
{
	public enum CellFormat
	{
		RowHeight,
		ColumnWidth
	}
}
