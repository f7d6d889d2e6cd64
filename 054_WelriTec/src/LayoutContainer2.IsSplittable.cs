// Written from its callers: the layout data's flag that the item ends the page, read by the column balancer when the
// item has fitted (ColumnBalancer.SplitElement: a page break or a table so marked, out of a table cell, leaves the rest of its
// container to the next page; twins ColumnBalancer.5.2:146 k7, FrameLayoutEngine.5:172 k7, BodyLayouter.5:38 k9); a page break's
// layout data sets it (Break).
internal partial class LayoutContainer2
{
	private bool isSplittable;

	internal bool IsSplittable()
	{
		return isSplittable;
	}

	internal void IsSplittable(bool value)
	{
		isSplittable = value;
	}
}
