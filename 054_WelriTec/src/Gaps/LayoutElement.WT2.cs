// Names the table row loop and column balancer give the laid-out element's children and bounds setter, and the child list's Add (forwarders).
internal partial class LayoutElement
{
	internal ElementList slk()
	{
		return Children();
	}

	internal void skf(System.Drawing.RectangleF value)
	{
		Bounds(value);
	}
}

internal partial class ElementList
{
	internal void slr(LayoutElement element)
	{
		Add(element);
	}
}
