// Written from its callers for the table layouter's column offset (TableLayoutEngine.GetCellRectangle GetColumnOffset; the out
// renderings TableLayouter.6 and TableLayoutEngine.14.3 call it by this name): the number of grid columns the row takes, the
// columns before its first cell, the spans of its cells and the columns after its last cell (as Table.GetStartColumn counts them).
namespace WelriTec
{
	public partial class TableRow
	{
		internal int GetGridColumnCount()
		{
			int count = RowFormat.GridBefore;
			foreach (TableCell cell in Cells)
			{
				count += System.Math.Max((int)cell.GridSpan, 1);
			}
			return count + RowFormat.GridAfter;
		}
	}
}
