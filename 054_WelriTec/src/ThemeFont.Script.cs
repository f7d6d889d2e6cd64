using WelriTec;

/// <summary>
/// The names the docx theme reader (DocxReader.LoadTheme) and writer (DocumentExporter.48) give a theme font: they held it
/// under the name FontFace, with get/set methods. Its name is the element it was read from (latin, ea, cs, font).
/// </summary>
internal partial class ThemeFont
{
	internal void SetName(string value) { Name = value; }
	internal string GetElementName() { return Name; }

	internal void SetFontType(ThemeFontTypes value) { FontType = value; }

	internal void SetScript(string value) { Script = value; }
	internal string GetScript() { return Script; }

	internal void SetTypeface(string value) { Typeface = value; }
	internal string GetTypeface() { return Typeface; }
}
