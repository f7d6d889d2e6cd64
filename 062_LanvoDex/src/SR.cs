// The CSS keyword / message strings the readable converters 015 VolumeCodec and VerticalAlignConverter read under
// the resource-style name SR (no folder holds it; without it the name falls to the framework's inaccessible SR).
// Each keyword value is the CSS keyword its name stands for; the messages say what the name says.
internal static partial class SR
{
    public const string NotSupport_OutOfEnum = "The value is out of the enumeration.";
    public const string InvalidFormat_KeyworkPropertyValue = "Invalid keyword property value.";
    public const string CssVolumeConverterUnknownEnumValue = "Unknown volume value.";
    public const string CssVolumeConverterInvalidKeyword = "Invalid volume keyword.";
    // the list/table collections' index check (015 TableRowSource, 062 PdfListWidgetItemCollection as StringsResource)
    public const string index_out_of_range = "Index was out of range.";

    // volume
    public const string CssSilentKeyword = "silent";
    public const string CssXSoftKeyword = "x-soft";
    public const string CssSoftKeyword = "soft";
    public const string CssMediumKeyword = "medium";
    public const string CssLoudKeyword = "loud";
    public const string CssXLoudKeyword = "x-loud";

    // vertical-align
    public const string VerticalAlign_Baseline = "baseline";
    public const string VerticalAlign_Sub = "sub";
    public const string VerticalAlign_Super = "super";
    public const string VerticalAlign_Top = "top";
    public const string VerticalAlign_TextTop = "text-top";
    public const string VerticalAlign_Middle = "middle";
    public const string VerticalAlign_Bottom = "bottom";
    public const string VerticalAlign_TextBottom = "text-bottom";
}
