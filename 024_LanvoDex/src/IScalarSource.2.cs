/// <summary>
/// Supplies a symbol, glyph page, style, two scales, and integer width and height.
/// </summary>
internal interface IScalarSource
{
	char Symbol();

	GlyphPage Glyph();

	StyleInfo Style();

	double ScaleX();

	double ScaleY();

	int Width();

	int Height();
}
