// Written from its callers (PdfAction): the PDF dictionary key names they set (file-format data).
internal static class PdfKeys
{
    public const string Action = "Action";
    public const string D = "D";
    public const string JS = "JS";
    public const string Next = "Next";
    public const string S = "S";
    public const string Type = "Type";
}
