/// <summary>
/// Holds a character with two short offsets, a short weight, a visibility flag and a label in one
/// mutable value.
/// </summary>
internal struct GlyphRecord
{
	internal short XOffset;
	internal short YOffset;
	internal char Symbol;
	internal short Weight;
	internal bool IsVisible;
	internal string Label;
	/// <summary>
	/// Stores every argument unchecked, so a null label stays null.
	/// </summary>
	internal GlyphRecord(short xOffset, short yOffset, char symbol, short weight, bool isVisible, string label)
	{
		XOffset = xOffset;
		YOffset = yOffset;
		Symbol = symbol;
		Weight = weight;
		IsVisible = isVisible;
		Label = label;
	}
}
