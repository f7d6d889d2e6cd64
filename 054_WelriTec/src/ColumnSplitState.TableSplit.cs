// Written from its callers (the built table layouter TableLayoutEngine.Layout/.LayoutRowCells, which hand it on
// as the split state when a table is split over pages, and TableLayoutEngine.ArrangeCell, which reads it back as qbd): the
// table model, the row the rest of the table starts at and, for a row split inside its cells, the parts of the row's
// cells left over (null for a cell that fitted). The twins: FloatingTableLayout.11's m_SplitInfo (GetRowCount,
// GetSplitCells), TableLayoutEngine.3.3's SplitPoint(GetHost(), 0).
internal partial class ColumnSplitState
{
	private ITableModel m_table;

	private int m_rowIndex;

	private LayoutSlice[] m_cells;

	public ColumnSplitState(ITableModel table, int rowIndex)
		: this(table, rowIndex, null)
	{
	}

	public ColumnSplitState(ITableModel table, int rowIndex, LayoutSlice[] cells)
	{
		m_table = table;
		m_rowIndex = rowIndex;
		m_cells = cells;
	}

	// The row the rest of the table starts at (one past the last row laid out; a split row's cells continue in the
	// row before it).
	internal int mll()
	{
		return m_rowIndex;
	}

	// The left-over parts of the split row's cells, or null when the table was split between rows.
	internal LayoutSlice[] mln()
	{
		return m_cells;
	}
}
