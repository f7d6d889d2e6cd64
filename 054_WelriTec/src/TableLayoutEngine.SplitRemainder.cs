// Written from its caller, the layouter factory LayoutBase.ejl: the layouter of the rest of a table split over pages (the 055 rendering's TableLayout(CellSequence, LayoutOptions)).
internal partial class TableLayoutEngine
{
	// Lays the table out again from the split state: the header rows are repeated first, then the rows go on from the
	// row before the state's row (the split row, whose cells continue with the state's left-over parts).
	internal TableLayoutEngine(ColumnSplitState state, ILayoutListener2 listener) : base(state.mlm(), listener)
	{
		this.qaq = true;
		this.currentRowIndex = state.mll() - 1;
		this.qbd = state;
		this.qbh = true;
	}
}
