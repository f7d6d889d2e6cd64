// Names the table row loop and column balancer give the laid-out element's children and bounds setter (forwarders; LayoutElement is LayoutBlock).
internal partial class LayoutBlock
{
	internal ChildItemList slk()
	{
		return Children();
	}

	internal void skf(System.Drawing.RectangleF value)
	{
		Bounds(value);
	}

	// LayoutEngine and PageLayoutCalculator.ApplyLineNumbering read and lower the element height through a get/set pair
	// (LayoutElement's height field stands at the place of LayoutBlock's trailingSpace).
	internal float GetHeight()
	{
		return TrailingSpace;
	}

	internal void SetHeight(float value)
	{
		TrailingSpace = value;
	}
}

