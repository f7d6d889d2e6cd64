// Written from its callers: the rest of a table split over pages as an item of the window the column balancer lays out on the next page (ColumnBalancer.SplitElement LayoutRemainder, LayoutBase.ejl).
internal partial class ColumnSplitState : LayoutElement2
{
	// The table the rest belongs to (the 055 rendering's CellSequence.GetContext()).
	internal LayoutElement2 mlm()
	{
		return m_table;
	}

	// The rest keeps the table's layout data and draws as the table.
	object LayoutElement2.GetLayoutInfo()
	{
		return mlm().GetLayoutInfo();
	}

	void LayoutElement2.RenderBackground(FontResolver layouter, LayoutBlock block)
	{
		mlm().RenderBackground(layouter, block);
	}

	void LayoutElement2.RenderDecorations(FontResolver layouter, LayoutBlock block)
	{
		mlm().RenderDecorations(layouter, block);
	}
}
