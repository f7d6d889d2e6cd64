// Written from its callers (the built TableLayoutEngine pieces .2.3, .3.2, .6.2, .11.2 (qbs),
// .4.2 (GetRows) and .7.2 (GetCellGrid)): the table being laid out as the table model (Table implements ITableModel,
// in its written half), and the split state the layout of a split table continues from.
internal partial class TableLayoutEngine
{
	// The split state this layout continues from (the rows and split cells left over from the page before), null for
	// a table laid out from its start.
	private ColumnSplitState qbd;

	private ITableModel qbs()
	{
		return this.qbe;
	}

	private ITableModel GetRows()
	{
		return this.qbe;
	}

	private ITableModel GetCellGrid()
	{
		return this.qbe;
	}
}
