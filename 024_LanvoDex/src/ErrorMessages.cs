/// <summary>
/// Holds the fixed message texts used when font and glyph parsing fails. Entries containing {0} or
/// {1} are composite format strings, so whoever formats them must pass one argument per
/// placeholder: ErrorGlyphPair takes two, and the other entries with a placeholder take one.
/// </summary>
internal class ErrorMessages
{
    public const string ErrorUnexpectedType1Font = "Unexpected Type1 font.";
    public const string ErrorGlyphMetrics = "Error parsing glyph {0} metrics";

    public const string ErrorGlyphPair = "Error parsing glyph1: {0}; glyph2: {1}";
    public const string ErrorArrayParse = "Error parsing array: {0}";
    public const string ErrorParsing = "Error parsing {0}";
    public const string ErrorEmptyContent = "The parser {0} parsing content is empty";
    public const string ErrorSectionAbsent = "Section {0} is absent";
    public const string ErrorUnsupportedName = "'{0}' is not supporded";
    public const string ErrorUnsupportedEncoding = "The encoding is not supporded";
    public const string ErrorSubsetCreation = "Subset could not be created";
    public const string ErrorMetricFontUnsupported = "Metric font is not supporded";
    public const string ErrorMetricFontUnsupportedVariant = "Metric font is not supporded";
}
