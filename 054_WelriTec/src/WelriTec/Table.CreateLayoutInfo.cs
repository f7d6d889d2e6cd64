// Written from its callers (TextBoxTable.CreateLayoutInfo, which calls base.CreateLayoutInfo and then
// sets the text box flags on the table's layout data through aec, and for the layouters that read a table's layout data by
// GetLayoutInfo()): the table's layout data, rows stacked one under another, as Section's (Section.Body.cs) and the cell's
// (CellLayout: base Vertical); a row lays its cells out side by side (TableRow: Horizontal).
using Spire.Layouting;

namespace WelriTec
{
	public partial class Table
	{
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new LayoutContainer2(ChildrenLayoutDirection.Vertical);
		}
	}
}
