using WelriTec;

/// <summary>
/// The names the docx theme reader (DocxReader.LoadTheme) and writer (DocumentExporter.48) give a theme colour: they held
/// it under the name FontEntry, with get/set methods.
/// </summary>
internal partial class ThemeColor
{
	internal void SetName(string value) { Name = value; }
	internal string GetName() { return Name; }

	// The key of the colour in the theme's colour table: the scheme slot (dk1, lt1, accent1, ...).
	internal string GetKey() { return Name; }

	internal void SetColorType(ThemeColorTypes value) { ColorType = value; }
	internal ThemeColorTypes GetColorType() { return ColorType; }

	// The system colour a sysClr entry names (windowText, window, ...).
	internal void SetSystemName(string value) { SchemeName = value; }
	internal string GetSystemColor() { return SchemeName; }

	// The hexadecimal RGB value (srgbClr val, or sysClr lastClr); a missing value leaves the colour as it was.
	internal void SetValue(string value)
	{
		if (value != null)
			RgbHex = value;
	}

	internal string GetColorValue() { return RgbHex; }
}
