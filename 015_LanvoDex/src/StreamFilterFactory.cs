/*
 * Provides a StreamFilter that wraps each stream it is given in a new RleEncodingStream, under the
 * name returned by PdfNamedAction.b.
 */
using System.IO;
using LanvoDex.Actions;

internal class StreamFilterFactory : StreamFilter
{
	protected override DelegatingStream CreateStream(Stream stream)
	{
		return new RleEncodingStream(stream);
	}

	protected override string FilterName
	{
		get
		{
			return PdfNamedAction.b("", 14);
		}
	}
}
