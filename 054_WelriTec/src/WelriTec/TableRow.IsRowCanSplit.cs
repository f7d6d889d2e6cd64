// Written from its callers for the table layouter's row split (TableLayoutEngine.LayoutRowCells LayoutTableRows; the out renderings
// TableLayouter.3, TableCellLayout.3, Layout.Table and 055 TableLayouter read and clear it the same way): a row that may be split once
// although its format does not allow breaking across pages. No file sets it, so it stays false.
namespace WelriTec
{
	public partial class TableRow
	{
		internal bool IsRowCanSplit { get; set; }
	}
}
