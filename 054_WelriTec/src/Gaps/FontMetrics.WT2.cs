// Names the layout block and element renderings give the run font metrics' height, line spacing and ascent (forwarders).

internal partial struct FontMetrics
{
	// LayoutElement.6/.8 call the font height Height() (GetFontHeight() in LayoutBlock.8 at the same places) and set it with
	// Height(x) where LayoutBlock.6 calls LineHeight(x): content taller than 1.2 font heights overrides the height.
	internal double Height()
	{
		return height;
	}

	internal void Height(double A_0)
	{
		height = A_0;
	}

	internal double LineHeight()
	{
		return height;
	}

	internal void LineHeight(double A_0)
	{
		height = A_0;
	}

	internal double GetFontHeight()
	{
		return height;
	}

	// The font's line spacing (LayoutBlock.8 takes it instead of the height when the line has extra spacing).
	internal double GetLineHeight()
	{
		return lineSpacing;
	}

	internal double Ascent()
	{
		return lowerBound;
	}

	internal double Descent()
	{
		return upperBound;
	}
}
