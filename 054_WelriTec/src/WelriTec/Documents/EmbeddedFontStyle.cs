namespace WelriTec.Documents
{
	/// <summary>
	/// Which face of a font an embedded font file holds (the font table's embedRegular, embedBold, embedItalic
	/// and embedBoldItalic).
	/// </summary>
	public enum EmbeddedFontStyle
	{
		Regular = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3
	}
}
