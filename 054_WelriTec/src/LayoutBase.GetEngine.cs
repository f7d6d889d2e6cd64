// Written from its callers: the names FloatingLayoutChecker.2/.10, PictureLayouter.FitTextToLine/.Positions and ColumnBalancer.LayoutFieldsAndFrames read the layout pass's renderer by (LayoutBase.eje()), and the owner's layout data.
internal abstract partial class LayoutBase
{
	internal FontResolver GetEngine()
	{
		return eje();
	}

	internal FontResolver GetPainter()
	{
		return eje();
	}

	internal FontResolver Measurer()
	{
		return eje();
	}

	internal FontResolver GetDrawingContext()
	{
		return eje();
	}

	/// <summary>
	/// The layout data of the item this layouter lays out: FloatingLayoutChecker, BodyLayouter and ParagraphLayout.2 read
	/// it as jfa(), DocumentLayoutHelper, TableLayoutEngine and ColumnBalancer.18 as eio(); callers cast it to the kind
	/// they expect (paragraph, cell layout data).
	/// </summary>
	internal LayoutContainer2 jfa()
	{
		LayoutElement2 owner = GetOwner() as LayoutElement2;
		return owner == null ? null : owner.GetLayoutInfo() as LayoutContainer2;
	}

	internal LayoutContainer2 eio()
	{
		return jfa();
	}
}
