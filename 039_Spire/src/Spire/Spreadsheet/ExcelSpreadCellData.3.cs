/*
 * Keyed store of SpreadsheetGridStyleInfoStore values by row and column, with no members of its
 * own.
 */
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet
{
	internal class ExcelSpreadCellData : RowColumnIndexValueArray<SpreadsheetGridStyleInfoStore>
	{
		public ExcelSpreadCellData()
		{
		}
	}
}
