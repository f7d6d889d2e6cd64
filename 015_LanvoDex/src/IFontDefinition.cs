/// <summary>
/// Describes a font for rendering: its key, family, base and PostScript names and style, width and
/// kerning maps, flags, glyph state and character resource. Lookup returns a Document3 for a
/// ValueEquatable glyph, and ListGlyphs returns an array of such glyphs. GlyphIdType gives the
/// glyph ID type, and MeasureText returns a double for text at a given size.
/// </summary>
internal interface IFontDefinition
{
	[System.Runtime.CompilerServices.SpecialName]
	NamedEntity FontKey();

	[System.Runtime.CompilerServices.SpecialName]
	string FamilyName();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Font.Common.FontStyle Style();

	[System.Runtime.CompilerServices.SpecialName]
	string BaseName();

	[System.Runtime.CompilerServices.SpecialName]
	string PostScriptName();

	[System.Runtime.CompilerServices.SpecialName]
	LanguageMap Widths();

	[System.Runtime.CompilerServices.SpecialName]
	LanguageMap Kerning();

	[System.Runtime.CompilerServices.SpecialName]
	FontFlags2 Flags();

	[System.Runtime.CompilerServices.SpecialName]
	IShapeState Glyphs();

	[System.Runtime.CompilerServices.SpecialName]
	ICharReader Resource();

	Document3 Lookup(ValueEquatable glyph);

	ValueEquatable[] ListGlyphs();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType();

	[System.Runtime.CompilerServices.SpecialName]
	ActionDescriptor Outline();

	double MeasureText(string text, double size);
}
