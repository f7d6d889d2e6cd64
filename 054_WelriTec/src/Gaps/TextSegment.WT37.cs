// Written from its callers: the layout data of a split text piece (TextSegment.2's Layout, its run's data) and its after-children drawing under the widget interface's names.
internal partial class TextSegment
{
	object LayoutElement2.GetLayoutInfo()
	{
		return Layout;
	}

	// After the children are drawn a text piece draws nothing more, as its own Draw (TextSegment.2) does nothing.
	void LayoutElement2.RenderDecorations(ParagraphLayouter layouter, LayoutBlock block)
	{
	}
}
