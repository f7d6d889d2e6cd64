namespace WelriTec
{
	/// <summary>
	/// Theme fonts: the major (headings) and minor (body) font schemes of a theme, and the theme font a run refers to
	/// (w:asciiTheme, w:hAnsiTheme, w:eastAsiaTheme, w:cstheme: majorAscii ... minorHAnsi). majorFont and minorFont
	/// are the names the WordprocessingML readers give the two schemes.
	/// </summary>
	internal enum ThemeFontTypes
	{
		None,
		Major,
		Minor,
		MajorAscii,
		MajorBidi,
		MajorEastAsia,
		MajorHAnsi,
		MinorAscii,
		MinorBidi,
		MinorEastAsia,
		MinorHAnsi,
		majorFont = Major,
		minorFont = Minor
	}
}
