// Written from its callers: the layout data of a split text piece (TextSegment.2's Layout, its run's data) under the widget interface's name.
internal partial class TextSegment
{
	object LayoutElement2.GetLayoutInfo()
	{
		return Layout;
	}
}
