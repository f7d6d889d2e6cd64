// The accessor names the docx package writers (DocxPackageWriter.WriteCharacterProperties, 49.3) give the theme colour of a run (CharacterFormat.TextThemeColor).
internal partial class ThemeColorMapper
{
	internal string GetThemeColor() { return ThemeColor; }

	internal string GetThemeColorName() { return ThemeColor; }

	internal string GetThemeTint() { return ThemeTint; }

	internal string GetThemeShade() { return ThemeShade; }
}
