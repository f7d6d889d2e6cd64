// TableLayoutEngine state half: the table being laid out (set from the laid-out item at the start of Layout) and its current row.
internal partial class TableLayoutEngine
{
	private WelriTec.Table qbe;

	// The same table under the name other parts of the layouter read it by.
	private WelriTec.Table CurrentTable
	{
		get
		{
			return this.qbe;
		}
	}

	private WelriTec.Table currentTable
	{
		get
		{
			return this.qbe;
		}
	}

	// Index of the row being laid out (AdjustRowCountForKeepWithNext moves it back by reference); -1 before the first row,
	// as TryAdvance steps to the next row before laying it out.
	private int currentRowIndex = -1;

	// The row index under the names the other parts read it by (each compares it with qbe.Rows.Count - 1); while the
	// header rows of a continued table are laid out again (qaq), the header row's (055 TableLayout.CellIndex).
	private int GetCurrentRowIndex()
	{
		return this.qaq ? this.qar : this.currentRowIndex;
	}

	private int GetRowIndex()
	{
		return this.qaq ? this.qar : this.currentRowIndex;
	}

	private int qbt()
	{
		return this.qaq ? this.qar : this.currentRowIndex;
	}
}
