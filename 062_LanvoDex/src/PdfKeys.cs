// Written from its callers (PdfAction, PdfBookmarkWidget): the PDF dictionary key and destination names they use (file-format data;
// the outline item keys as PdfBookmark names them).
internal static class PdfKeys
{
    public const string A = "A";
    public const string Action = "Action";
    public const string Color = "C";
    public const string D = "D";
    public const string Dest = "Dest";
    public const string F = "F";
    public const string FitH = "FitH";
    public const string JS = "JS";
    public const string Next = "Next";
    public const string Prev = "Prev";
    public const string S = "S";
    public const string Title = "Title";
    public const string Type = "Type";
    public const string XYZ = "XYZ";
}
