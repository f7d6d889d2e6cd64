internal interface IScalarSource
{
	char Symbol();

	GlyphInfo Glyph();

	StyleInfo Style();

	double ScaleX();

	double ScaleY();

	int Width();

	int Height();
}
