/// <summary>
/// RTF format strings for string.Format, with {0} to {2} as placeholders and the doubled braces in
/// FontEntryFormat giving single literal braces; the class holds only constants and cannot be
/// created directly.
/// </summary>
internal abstract class RtfTemplates
{
    public const string RtfHeader = @"\rtf{0}";
    public const string ControlWord = @"\{0}";
    public const string DefaultFontFormat = @"\deff{0}";
    public const string DefaultTabFormat = @"\deftab{0}";
    public const string NilValue = "nil";
    public const string FontTableStart = @"{\fonttbl";
    public const string FontEntryFormat = @"{{\f{0}\f{1} {2};}}";
    public const string ColorTableStart = @"{\colortbl";
    public const string ColorEntryFormat = @"\red{0}\green{1}\blue{2};";
    protected RtfTemplates(){}
}
