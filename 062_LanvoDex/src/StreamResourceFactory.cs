/*
 * Supplies an LZW encoder for stream data together with the filter name reported for it.
 */
using System.IO;
using LanvoDex.Actions;

internal class StreamResourceFactory : StreamFilter
{
	protected override StreamEncoder CreateTransform(Stream stream)
	{
		return new LzwEncoder(stream);
	}

	protected override string FilterName
	{
		get
		{
			return PdfNamedAction.DecryptString("", 0);
		}
	}
}
