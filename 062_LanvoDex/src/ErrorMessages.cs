using System.Drawing.Text;








/// <summary>
/// Format strings for parser errors, meant to be filled with string.Format. Placeholders are
/// positional, so each argument must match its {0} slot. GlyphPairParseErrorMessage uses {0} and {1},
/// one slot for each glyph argument.
/// </summary>
internal class ErrorMessages
{
    public const string UnexpectedType1FontMessage = "Unexpected Type1 font.";

    public const string GlyphMetricsParseErrorMessage = "Error parsing glyph {0} metrics";

    public const string GlyphPairParseErrorMessage = "Error parsing glyph1: {0}; glyph2: {1}";

    public const string ArrayParseErrorMessage = "Error parsing array: {0}";

    public const string ParseErrorMessage = "Error parsing {0}";

    public const string EmptyParserContentMessage = "The parser {0} parsing content is empty";

    public const string SectionAbsentMessage = "Section {0} is absent";

    public const string UnsupportedNameMessage = "'{0}' is not supporded";

    public const string UnsupportedEncodingMessage = "The encoding is not supporded";

    public const string SubsetCreationFailedMessage = "Subset could not be created";

    public const string UnsupportedMetricFontMessage = "Metric font is not supporded";

    public const string UnsupportedMetricFontAltMessage = "Metric font is not supporded";
}
