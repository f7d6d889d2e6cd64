/// <summary>
/// String constants for the PDF procedure set names that a resource ProcSet array can list.
/// </summary>
internal class ProcSetNames
{
	public const string PdfProcSet = "PDF";

	public const string TextProcSet = "Text";

	public const string ImageBProcSet = "ImageB";

	public const string ImageCProcSet = "ImageC";

	public const string ImageIProcSet = "ImageI";
}
