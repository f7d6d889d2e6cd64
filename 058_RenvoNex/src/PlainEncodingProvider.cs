/// <summary>
/// An OleObjectEmbedder that reports DocumentFormat.PowerPoint and overrides nothing else.
/// </summary>
internal class PlainEncodingProvider : OleObjectEmbedder
{
	public override DocumentFormat Format()
	{
		return DocumentFormat.PowerPoint;
	}
}
