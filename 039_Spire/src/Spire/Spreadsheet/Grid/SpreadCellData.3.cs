/*
 * Keyed store of GridStyleInfoStore values by row and column index, adding no members.
 */
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellData : RowColumnIndexValueArray<GridStyleInfoStore>
	{
		public SpreadCellData()
		{
		}
	}
}
