/// <summary>
/// Maps a ConversionSource either to a Sprite or to a Transformable.
/// </summary>
internal interface IGlyphMapper
{
	Sprite MapToGlyph(ConversionSource source);

	Transformable MapToCharacter(ConversionSource source);
}
