/// <summary>
/// Holds the message texts for font parsing errors as constants. Most are composite format strings
/// whose {0} and {1} placeholders take the glyph, array, section, parser or feature that the
/// message names. The rest are fixed sentences. The class has only a parameterless constructor and
/// no state.
/// </summary>
internal class FontParserMessages
{
	public FontParserMessages()
	{
	}

	public const string UnexpectedType1Font = "Unexpected Type1 font.";

	public const string GlyphMetricsError = "Error parsing glyph {0} metrics";

	public const string GlyphPairError = "Error parsing glyph1: {0}; glyph2: {1}";

	public const string ArrayParseError = "Error parsing array: {0}";

	public const string ParseError = "Error parsing {0}";

	public const string EmptyContentError = "The parser {0} parsing content is empty";

	public const string SectionAbsent = "Section {0} is absent";

	public const string UnsupportedFeature = "'{0}' is not supporded";

	public const string UnsupportedEncoding = "The encoding is not supporded";

	public const string SubsetCreationFailed = "Subset could not be created";

	public const string UnsupportedMetricFont = "Metric font is not supporded";

	public const string UnsupportedMetricFontVariant = "Metric font is not supporded";
}
