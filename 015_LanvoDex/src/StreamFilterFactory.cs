using System.IO;
using LanvoDex.Actions;

internal class StreamFilterFactory : StreamFilter
{
	protected override DelegatingStream CreateStream(Stream stream)
	{
		return new RleEncodingStream(stream);
	}

	protected override string __n5feceb66ffc86f38d952786c()
	{
		return PdfNamedAction.b("", 14);
	}
}
