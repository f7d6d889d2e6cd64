/// <summary>
/// Constant message texts for font errors. SourceNotFound and OperatorUnsupported contain a {0}
/// placeholder for string.Format, and ProgramRunFailed is the same prefix that ObjectFactory2
/// formats itself when logging. GlyphIdUnsupported and GlyphIdUnsupportedForFont hold identical
/// text.
/// </summary>
internal class FontErrorMessages2
{
    public const string ParsingError = "Font parsing exception";
    public const string FontNotFound = "Fail to create Font. font can not be found.";
    public const string FontDataBroken = "Fail to create Font. Data is broken.";
    public const string SourceNotFound = "Font source could not be found: {0}";
    public const string SubsetSaveOnly = "Fail to save . Subsets only saving is supported.";
    public const string SaveTypeUnsupported = "Fail to save. Saving of requested font type is not supported.";
    public const string FontTypeUnsupported = "Font type can not supported.";
    public const string OperatorUnsupported = "Operator \"{0}\" is not supported.";
    public const string WrongOperands = "Wrong operands.";
    public const string ProgramRunFailed = "Fail to run program";
    public const string UnknownObjectType = "Unkown object type in program.";
    public const string GlyphIdUnsupported = "Glyph ID is not supported for this font type.";
    public const string GlyphIdUnsupportedForFont = "Glyph ID is not supported for this font type.";
}
