using System.IO;
using com.spire.asphtmlpdf;
using com.spire.asphtmlpdf.doc;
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
