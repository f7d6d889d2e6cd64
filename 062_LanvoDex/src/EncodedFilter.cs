/*
 * PDF filter that wraps each stream in an EncodedTransform and reports a filter name decoded at
 * run time.
 */
using System.IO;
using LanvoDex.Actions;

internal class EncodedFilter : PdfFilter
{
	protected override StreamTransform CreateTransform(Stream stream)
	{
		return new EncodedTransform(stream);
	}

	protected override string FilterName
	{
		get
		{
			return PdfNamedAction.DecryptString("\r\r\u0007\u0005\u0005\t", 8);
		}
	}
}
