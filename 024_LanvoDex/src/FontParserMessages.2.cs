/// <summary>
/// Constant texts are compiled into calling assemblies, so changing one takes effect only after
/// those callers are rebuilt. Entries with {0} are composite format strings for string.Format with
/// one argument; GlyphPairParseError takes two, {0} and {1}.
/// </summary>
internal class FontParserMessages
{
    public const string UnexpectedType1FontError = "Unexpected Type1 font.";
    public const string GlyphMetricsParseError = "Error parsing glyph {0} metrics";
    public const string GlyphPairParseError = "Error parsing glyph1: {0}; glyph2: {1}";
    public const string ArrayParseError = "Error parsing array: {0}";
    /// <summary>
    /// string.Format prints a null argument as an empty string, leaving the message grammatical but
    /// uninformative.
    /// </summary>
    public const string ParseError = "Error parsing {0}";
    public const string EmptyParserContent = "The parser {0} parsing content is empty";
    public const string SectionAbsent = "Section {0} is absent";
    public const string UnsupportedValue = "'{0}' is not supporded";
    public const string UnsupportedEncoding = "The encoding is not supporded";
    public const string SubsetCreationFailed = "Subset could not be created";
    public const string UnsupportedMetricFont = "Metric font is not supporded";
    public const string UnsupportedMetricFontAlt = "Metric font is not supporded";
}
