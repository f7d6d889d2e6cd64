namespace LanvoDex.Graphics
{
	/// <summary>
	/// Specifies PdfFontFamily.
	/// </summary>
	public enum PdfFontFamily
	{
		/// <summary>
		/// This lists the five standard font families. Helvetica is 0 and the default.
		/// </summary>
		Helvetica,
		Courier,
		TimesRoman,
		Symbol,
		ZapfDingbats
	}
}
