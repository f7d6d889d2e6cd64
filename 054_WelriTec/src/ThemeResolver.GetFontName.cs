// Written from its callers (the docx run-font reader DocxReader.ReadUnderline and its twins WordMLReader.2.2,
// 055 WordXmlReader.15): the font a theme font name (w:asciiTheme, w:hAnsiTheme, w:eastAsiaTheme, w:cstheme) stands for.
using WelriTec.Documents;

internal partial class ThemeResolver
{
	/// <summary>
	/// The typeface of the theme font <paramref name="themeName" /> (majorAscii, minorEastAsia, ...), in the theme's
	/// language for that script; empty when the document has no theme. The name itself says which script's font it is
	/// (ResolveTypeface); <paramref name="hint" /> is the script the callers read the attribute for, which the name
	/// already gives.
	/// </summary>
	internal string GetFontName(string themeName, FontTypeHint hint)
	{
		if (themeName == null)
		{
			return string.Empty;
		}
		return ResolveTypeface(themeName);
	}
}
