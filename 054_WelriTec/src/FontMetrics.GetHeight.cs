// Run font metrics of the FontResolver page renderer (height, ascent, descent, size, em size, line spacing in points), filled by GetFontMetrics/GetRunFontMetrics.
// Ascent and descent are FontMetrics.cs's lowerBound/upperBound: Ratio() = lowerBound / (lowerBound + upperBound) is the
// ascent share FontResolver.AdjustTextRuns takes as eqz / (eqz + erd), and CombineMaxima pairs the raise (floor) with lowerBound and the lowering
// (ceiling) with upperBound; LayoutBlock.LayoutPage takes the raise against the descent and the lowering against the ascent (twin ContentLayouter.6).
internal partial struct FontMetrics
{
	private double height;

	private double size;

	private int emSize;

	private double lineSpacing;

	internal double GetHeight()
	{
		return height;
	}

	internal void SetHeight(double A_0)
	{
		height = A_0;
	}

	internal double GetAscent()
	{
		return lowerBound;
	}

	internal void SetAscent(double A_0)
	{
		lowerBound = A_0;
	}

	internal double GetDescent()
	{
		return upperBound;
	}

	internal void SetDescent(double A_0)
	{
		upperBound = A_0;
	}

	internal double GetSize()
	{
		return size;
	}

	internal void SetSize(double A_0)
	{
		size = A_0;
	}

	internal int GetEmSize()
	{
		return emSize;
	}

	internal void SetEmSize(int A_0)
	{
		emSize = A_0;
	}

	internal double GetLineSpacing()
	{
		return lineSpacing;
	}

	internal void SetLineSpacing(double A_0)
	{
		lineSpacing = A_0;
	}

	// The renderer's other pieces name the same values eqz (ascent: the share above the baseline is eqz/erg),
	// erd (descent), erg (font height) and ere (line spacing: GetLineSpacing/GetFontLineSpacing return it).
	internal double eqz()
	{
		return lowerBound;
	}

	internal double erd()
	{
		return upperBound;
	}

	internal double erg()
	{
		return height;
	}

	internal double ere()
	{
		return lineSpacing;
	}
}
