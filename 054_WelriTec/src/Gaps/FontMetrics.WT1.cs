// Run font metrics of the FontResolver page renderer (height, ascent, descent, size, em size, line spacing in points), filled by GetFontMetrics/GetRunFontMetrics.
internal partial struct FontMetrics
{
	private double height;

	private double ascent;

	private double descent;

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
		return ascent;
	}

	internal void SetAscent(double A_0)
	{
		ascent = A_0;
	}

	internal double GetDescent()
	{
		return descent;
	}

	internal void SetDescent(double A_0)
	{
		descent = A_0;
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
		return ascent;
	}

	internal double erd()
	{
		return descent;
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
