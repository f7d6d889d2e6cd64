/// <summary>
/// Pairs a font with an array of width values and gives out the font both directly and through
/// IFontSource.
/// </summary>
internal class WidthTable : DisposableBase, IFontSource
{
	private readonly PdfFontData font;

	private readonly double[] widths;

	public PdfFontData Font()
	{
		return font;
	}

	PdfFontData IFontSource.GetFont()
	{
		return Font();
	}

	public double[] Widths()
	{
		return widths;
	}

	public WidthTable(PdfFontData font, double[] widths)
	{
		this.font = font;
		this.widths = widths;
	}
}
