/// <summary>
/// Holds five procedure-set names as string constants: PDF, Text, ImageB, ImageC and ImageI.
/// </summary>
internal class ProcSetNames
{
    public const string ProcSetPdf = "PDF";
    public const string ProcSetText = "Text";
    public const string ProcSetImageB = "ImageB";
    public const string ProcSetImageC = "ImageC";
    public const string ProcSetImageI = "ImageI";
}
