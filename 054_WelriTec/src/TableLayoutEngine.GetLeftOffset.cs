// Written from its callers (the built TableLayoutEngine pieces .2.3, .3.2, .4.2, .6.2, .11.2,
// .13.2 and .20;
// the twins TableLayoutEngine.22/.12.4 read the same as sek()/sen(), TableCellLayout.11 as GetPositionOptions() /
// GetIndentCorrection(), TableLayouter as GetFirstRowCellWidth()): the layout state of the table being laid out and the
// room a table has to the left of its first cell's text; and the row-loop state the built pieces share (the twins'
// names: columnWidths/columnAdjustments (.2.5, .5.3), cellIndexOffset (.8, .8.3), isSplitRow/splitHandled
// (TableLayouter.4)).
internal partial class TableLayoutEngine
{
	// The widths of the table's grid columns (ComputeDifferences fills them from the column offsets) and the shift of
	// each cell from the area's left edge (TableLayoutEngine.GetCellRectangle reads it).
	private double[] qau;

	private double[] qav;

	// The number of grid columns before the first cell of the current row, added to a cell's index to find its column.
	private int qbg;

	// The row being laid out continues a row split over a page (a vertical merge begins again there), and that was
	// handled once.
	private bool qbh;

	private bool qbj;

	// The area the table is given at the start of Layout (turned for a right-to-left section); a relayout of a floating
	// table in a many-column section compares its width with the new area.
	private System.Drawing.RectangleF qbl;

	// Per cell of the current row: the part of the cell left over when it was split over a page (null for a cell that
	// fitted); the split state hands them to the next page (.4.2 called them rowSlices).
	private LayoutSlice[] qbb;

	// The table's layout state (split over pages, floating and positioned): it is kept on the table itself.
	private WelriTec.Table qbr()
	{
		return this.qbe;
	}

	// The first cell's left and right padding in points (the first row must have a cell): a table may stand that far
	// left of its indent, so its text lines up with the text around it.
	private float GetLeftOffset()
	{
		CellLayout info = (CellLayout)this.qbe.Rows[0].Cells[0].LayoutInfo;
		return info.PaddingLeft + info.PaddingRight;
	}
}
