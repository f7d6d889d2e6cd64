/// <summary>
/// Exposes a newly created, empty PDF dictionary as the brush object.
/// </summary>
internal sealed class CompressionHolder : IBrushProvider
{
	PdfObject IBrushProvider.GetBrush()
	{
		return dictionary;
	}

	private PdfDictionary dictionary = new PdfDictionary();

	public CompressionHolder()
	{
	}
}
