namespace WelriTec.Documents
{
	/// <summary>
	/// The generic family of a font in the font table (w:family; the binary font entry keeps it in bits 4-6 of
	/// its flags byte, EmbeddedFontStreamHelper).
	/// </summary>
	public enum FontFamily
	{
		Auto = 0,
		Roman = 1,
		Swiss = 2,
		Modern = 3,
		Script = 4,
		Decorative = 5
	}
}
