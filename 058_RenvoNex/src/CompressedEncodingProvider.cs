/// <summary>
/// An OleObjectEmbedder that reports DocumentFormat.Excel and overrides nothing else.
/// </summary>
internal class CompressedEncodingProvider : OleObjectEmbedder
{
	public override DocumentFormat Format()
	{
		return DocumentFormat.Excel;
	}
}
