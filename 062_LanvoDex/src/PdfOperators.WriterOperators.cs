// The content-stream operators the writer (015 PdfContentWriter, slots lined up with 062 PdfStreamWriter's callers)
// writes and 062 PdfOperators does not hold (file-format data, PDF content-stream operator names).
internal static partial class PdfOperators
{
    public const string EndText = "ET";
    public const string EndMarkedContent = "EMC";
    public const string TextLeading = "TL";
    public const string TextRise = "Ts";
    public const string ConcatMatrix = "cm";
    public const string CloseStrokePath = "s";
    public const string FillStrokePath = "B";
    public const string CloseFillStrokePath = "b";
    public const string ClipPath = "W";
    public const string EndPath = "n";
    public const string EvenOdd = "*";
    public const string SetColorAndPattern = "scn";
    public const string SetColorAndPatternStroke = "SCN";
}
