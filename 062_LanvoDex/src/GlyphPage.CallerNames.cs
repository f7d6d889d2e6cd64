// 062 member names of the glyph outline: 062 Glyph (spr_.4.cs, out) is 015 GlyphPage field for field (alias in RenamedTypes.PdfCore.cs);
// the names its compiled callers (062 DrawingContext) use, forwarded to GlyphPage's: MinX = Left, MinY = Top, Advance = OffsetX,
// Ascent = OffsetY, Flags = PageNumber, Metrics = GetMetrics, Contours = GetElements.
internal partial class GlyphPage
{
	public void MinX(double value)
	{
		Left = value;
	}

	public void MinY(double value)
	{
		Top = value;
	}

	public void Advance(double value)
	{
		OffsetX = value;
	}

	public void Ascent(double value)
	{
		OffsetY = value;
	}

	public void Flags(int value)
	{
		PageNumber = value;
	}

	public ElementGroupCollection Metrics()
	{
		return GetMetrics();
	}

	public StateHolder Contours()
	{
		return GetElements();
	}
}
