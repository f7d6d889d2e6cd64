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

	// LayoutEngine and PageLayoutCalculator.2 read and lower the element height through a get/set pair.
	internal float GetHeight()
	{
		return Height;
	}

	internal void SetHeight(float value)
	{
		Height = value;
	}
}

internal partial class ElementList
{
	internal void slr(LayoutElement element)
	{
		Add(element);
	}
}
