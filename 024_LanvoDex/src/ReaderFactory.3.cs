/// <summary>
/// Creates a StreamReader over the given stream as its ContentReader. Its name is a fixed string
/// from PdfNamedAction.b(string.Empty, 8).
/// </summary>
internal class ReaderFactory : ReaderFactoryBase
{
	protected override ContentReader __n5feceb66ffc86f38d952786c(System.IO.Stream stream)
	{
		return new StreamReader(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string __n5feceb66ffc86f38d952786c()
	{
		int num = 8;
		return LanvoDex.Actions.PdfNamedAction.b(string.Empty, num);
	}
}
