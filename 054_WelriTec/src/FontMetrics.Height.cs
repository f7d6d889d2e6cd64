// Names the layout block and element renderings give the run font metrics' height and line spacing (forwarders).

internal partial struct FontMetrics
{
	// LayoutElement.6 sets the height with Height(x) where LayoutBlock.LayoutPage calls LineHeight(x): content taller than 1.2 font
	// heights (GetFontHeight() in LayoutBlock.LayoutPage) takes the ascent's place as the reserve, which Ratio() (the baseline share)
	// and Capacity() read, and the line height LayoutBlock.ComputeLineOffset reads is that content plus the descent (Capacity()): the
	// content's bottom sits on the baseline, inside the line. LayoutBlock.ComputeLineOffset's Symbol branch sets the symbol width with
	// Height(x) where the twin LayoutNode.8 calls the setter the run metrics producers set the height with first.
	internal double Height()
	{
		return height;
	}

	internal void Height(double A_0)
	{
		height = A_0;
	}

	internal void LineHeight(double A_0)
	{
		reserve = A_0;
		height = Capacity();
	}

	internal double GetFontHeight()
	{
		return height;
	}

	// The font's line spacing (LayoutBlock.ComputeLineOffset takes it instead of the height when the line has extra spacing).
	internal double GetLineHeight()
	{
		return lineSpacing;
	}
}
