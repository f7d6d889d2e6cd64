// Written from its callers: the layout data of a split text piece (TextSegment.2's Layout, its run's data) and its before- and after-children drawing under the widget interface's names.
internal partial class TextSegment
{
	object LayoutElement2.GetLayoutInfo()
	{
		return Layout;
	}

	// Before the children are drawn a text piece draws its text: its own Render (TextSegment.2) over the page renderer.
	void LayoutElement2.RenderBackground(FontResolver layouter, LayoutBlock block)
	{
		Render(layouter, block);
	}

	// After the children are drawn a text piece draws nothing more, as its own Draw (TextSegment.2) does nothing.
	void LayoutElement2.RenderDecorations(FontResolver layouter, LayoutBlock block)
	{
	}
}
