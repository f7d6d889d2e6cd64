namespace WelriTec.Documents
{
	/// <summary>
	/// The form an embedded font is kept in: the font file itself, or obfuscated/compressed as Embedded OpenType.
	/// </summary>
	public enum EmbeddedFontFormat
	{
		OpenType = 0,
		EmbeddedOpenType = 1
	}
}
